/*
 * Holds three toggles for whether activations from the app, the widget and the car app need a
 * double tap. They are loaded from settings in the background. They are written back, together
 * with a SettingsChangedEvent, each time the page disappears.
 */
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using Prism.Events;

namespace LorviVio.ViewModels.AppSettings;

internal class DoubleTapPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    private readonly ITaskManager _taskManager;
    private readonly IDatabaseService _databaseService;
    private readonly IEventAggregator _eventAggregator;

    private bool _isInitializing;
    
    private bool _doubleTapInAppEnabled;
    
    private bool _doubleTapWidgetEnabled;
    
    private bool _doubleTapCarEnabled;

    /// <summary>
    /// Null until the load completes; OnDisappearing skips saving while it is null.
    /// </summary>
    private SettingsModel? _settingsModel;
    
    public DoubleTapPageViewModel(ITaskManager taskManager,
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

    public bool DoubleTapInAppEnabled
    {
        get => _doubleTapInAppEnabled;
        set => SetProperty(ref _doubleTapInAppEnabled, value);
    }

    public bool DoubleTapWidgetEnabled
    {
        get => _doubleTapWidgetEnabled;
        set => SetProperty(ref _doubleTapWidgetEnabled, value);
    }

    public bool DoubleTapCarEnabled
    {
        get => _doubleTapCarEnabled;
        set => SetProperty(ref _doubleTapCarEnabled, value);
    }

    public void Initialize(INavigationParameters parameters)
    {
        Task.Run(async () =>
        {
            _settingsModel = await _databaseService.GetSettingsAsync();
            
            _taskManager.InvokeOnMainThread(() =>
            {
                DoubleTapInAppEnabled = _settingsModel.AppRequiresDoubleTapActivations;
                DoubleTapWidgetEnabled = _settingsModel.WidgetRequiresDoubleTapActivations;
                DoubleTapCarEnabled = _settingsModel.CarAppRequiresDoubleTapActivations;
                IsInitializing = false;
            });
        });
    }

    public void OnAppearing()
    {
    }

    public void OnDisappearing()
    {
        // Runs whenever the page disappears after loading, even when no toggle changed.
        Task.Run(() =>
        {
            if (_settingsModel is null)
            {
                return;
            }
            
            _settingsModel.AppRequiresDoubleTapActivations = DoubleTapInAppEnabled;
            _settingsModel.WidgetRequiresDoubleTapActivations = DoubleTapWidgetEnabled;
            _settingsModel.CarAppRequiresDoubleTapActivations = DoubleTapCarEnabled;

            // The save is started but not awaited, so the event is published without waiting for
            // the write, and it carries this same settings instance.
            _ = _databaseService.UpdateSettingsAsync(_settingsModel);
            _eventAggregator.GetEvent<SettingsChangedEvent>().Publish(_settingsModel);
        });
    }
}
