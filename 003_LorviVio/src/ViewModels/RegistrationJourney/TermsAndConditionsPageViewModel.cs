/*
 * Shows the terms either for acceptance or for reading. Initialize sets IsViewing from an optional
 * navigation model and ends the loading state after 200 ms. Continue does nothing until the
 * checkbox-bound TermsAndConditionsAccepted is true. It then stores acceptance in Preferences
 * under the same key the code step reads to choose between this page and the home shell, and
 * resets navigation to the home shell.
 */
namespace LorviVio.ViewModels.RegistrationJourney;

using System;
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Constants;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using Microsoft.Maui.Storage;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

/// <summary>
/// The terms and conditions: accepted as the last step of registration, or read from the About page
/// (IsViewing), where the checkbox and Continue are hidden.
/// </summary>
internal partial class TermsAndConditionsPageViewModel : BindableBase, IInitialize
{
    #region Services

    private readonly INavigationService _navigationService;
    private readonly ITaskManager _taskManager;
    private readonly ILoggerService _loggerService;

    #endregion Services

    #region Fields

    [PrismProperty] private bool _isInitializing;
    [PrismProperty] private bool _termsAndConditionsAccepted;
    [PrismProperty] private bool _isViewing;

    #endregion Fields

    #region Constructors

    public TermsAndConditionsPageViewModel(INavigationService navigationService, ITaskManager taskManager, ILoggerService loggerService)
    {
        _navigationService = navigationService;
        _taskManager = taskManager;
        _loggerService = loggerService;

        IsInitializing = true;
        _continueCommandTapLock = new TapLock();
    }

    #endregion Constructors

    #region Initializing Events

    public void Initialize(INavigationParameters parameters)
    {
        // Queued before the parameters are read, so the loading state still ends after 200 ms even
        // if reading the model throws.
        _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(200), () =>
        {
            IsInitializing = false;
        });

        try
        {
            // Without this parameter IsViewing stays false, which is acceptance mode.
            if (parameters.ContainsKey(nameof(TermsAndConditionsPageNavigationModel)))
            {
                TermsAndConditionsPageNavigationModel navigationModel = parameters.GetValue<TermsAndConditionsPageNavigationModel>(nameof(TermsAndConditionsPageNavigationModel));

                IsViewing = navigationModel.IsViewing;
            }
        }
        catch (Exception ex)
        {
            // A bad parameter is only logged, and the page stays in acceptance mode.
            _loggerService.LogException(ex.Message, ex);
        }
    }

    #endregion Initializing Events

    #region Pages Commands

    #region Continue Command

    [PrismTapLockCommand]
    private async Task ContinueCommandHandler()
    {
        // With the box unchecked, a tap does nothing and nothing is stored.
        if (!TermsAndConditionsAccepted)
        {
            return;
        }

        // Stored before navigating, so the acceptance persists even if the navigation fails.
        Preferences.Set(PreferenceConstants.TermsAndConditionsAcceptedKey, true);

        await _taskManager.InvokeOnMainThreadAsync(async () =>
        {
            await _navigationService.NavigateAsync("/NavigationPage/HomeShell");
        });
    }

    #endregion Continue Command

    #endregion Pages Commands
}
