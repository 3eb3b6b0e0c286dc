namespace LorviVio.ViewModels.RegistrationJourney;

using System;
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;


#if ANDROID
using Microsoft.Maui.Storage;
#endif

internal partial class DataDeclarationPageViewModel : BindableBase, IInitialize
{
    #region Services

    private readonly INavigationService _navigationService;
    private readonly ITaskManager _taskManager;
    private readonly ILoggerService _loggerService;

    #endregion Services

    #region Fields

    [PrismProperty] private bool _isInitializing;
    [PrismProperty] private bool _dataDeclarationAccepted;
    [PrismProperty] private bool _isViewing;
    [PrismProperty] private bool _isContinueButtonTapLocked;

    #endregion Fields

    #region Constructors

    public DataDeclarationPageViewModel(INavigationService navigationService, ITaskManager taskManager, ILoggerService loggerService)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _loggerService = loggerService;

        IsInitializing = true;
        _continueCommandTapLock = new TapLock();
    }

    #endregion Constructors

    #region Initializing Events

    public void Initialize(INavigationParameters parameters)
    {
        _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(200), () =>
        {
            IsInitializing = false;
        });

        try
        {
            if (parameters.ContainsKey("DataDeclarationPageNavigationModel"))
            {
                DataDeclarationPageNavigationModel navigationModel = parameters.GetValue<DataDeclarationPageNavigationModel>("DataDeclarationPageNavigationModel");

                IsViewing = Convert.ToBoolean(navigationModel.IsViewing);
            }
        }
        catch (Exception ex)
        {
            _loggerService.LogException(ex.Message, ex);
        }
    }

    #endregion Initializing Events

    #region Pages Commands

    #region Continue Command

    [PrismTapLockCommand]
    private async Task ContinueCommandHandler()
    {
        if (!DataDeclarationAccepted)
        {
            return;
        }

#if ANDROID
        Preferences.Set("DataDeclarationAccepted", DataDeclarationAccepted);
#endif

        await _taskManager.InvokeOnMainThreadAsync(async () =>
        {
            await _navigationService.NavigateAsync("UserRegistrationPage");
        });
    }

    #endregion Continue Command

    #endregion Pages Commands
}
