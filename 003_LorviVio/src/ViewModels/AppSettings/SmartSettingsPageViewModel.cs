/*
 * Shows the Smart action timeout read from the stored settings and writes it back when the page is
 * left. Initialize loads the settings model on a background task. It then copies
 * ConnectionTimeoutS into the bound property and clears IsInitializing on the main thread.
 * OnDisappearing compares the bound value with the loaded model. Only if they differ does it
 * update the model, store it and publish SettingsChangedEvent with it.
 */
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Utilities;
using Prism.Events;

namespace LorviVio.ViewModels.AppSettings;

/// <summary>
/// Loads the Smart action timeout (ConnectionTimeoutS) and saves it when the page disappears.
/// </summary>
internal class SmartSettingsPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    private readonly ITaskManager _taskManager;
    private readonly IDatabaseService _databaseService;
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// Starts true in the constructor and turns false only once the loaded settings have been
    /// copied to the page.
    /// </summary>
    private bool _isInitializing;

    private int _actionTimeoutSeconds;

    private SettingsModel? _settingsModel;

    public SmartSettingsPageViewModel(ITaskManager taskManager,
                                      IDatabaseService databaseService,
                                      IEventAggregator eventAggregator)
    {
        _taskManager = taskManager;
        _databaseService = databaseService;
        _eventAggregator = eventAggregator;
        _isInitializing = true;
    }

    public bool IsInitializing
    {
        get => _isInitializing;
        set => SetProperty(ref _isInitializing, value);
    }

    public int ActionTimeoutSeconds
    {
        get => _actionTimeoutSeconds;
        set => SetProperty(ref _actionTimeoutSeconds, value);
    }

    public void Initialize(INavigationParameters parameters)
    {
        Task.Run(async () =>
        {
            _settingsModel = await _databaseService.GetSettingsAsync();

            _taskManager.InvokeOnMainThread(() =>
            {
                ActionTimeoutSeconds = _settingsModel.ConnectionTimeoutS;
                IsInitializing = false;
            });
        });
    }

    public void OnAppearing()
    {
    }

    /// <summary>
    /// Saves only when settings loaded and the timeout changed.
    /// </summary>
    public void OnDisappearing()
    {
        // If the page is left before loading finished, there is nothing to compare against. For
        // example, loaded 10 and left at 10 gives no write, while left at 15 stores 15 and
        // publishes the event.
        if (_settingsModel is null ||
            _settingsModel.ConnectionTimeoutS == ActionTimeoutSeconds)
        {
            return;
        }

        _settingsModel.ConnectionTimeoutS = ActionTimeoutSeconds;

        var settings = _settingsModel;
        AsyncHelper.RunSync(() => _databaseService.UpdateSettingsAsync(settings));
        Task.Run(() => _eventAggregator.GetEvent<SettingsChangedEvent>().Publish(settings));
    }
}
