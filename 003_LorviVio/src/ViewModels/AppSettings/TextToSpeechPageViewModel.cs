/*
 * Backs a page with two switches for speech output, one kept in the database settings model and
 * one in device preferences. Initialize reads the preference at once, defaulting to enabled. It
 * then loads the settings model on a background task and copies its TextToSpeech flag to the page
 * on the main thread. OnDisappearing always writes the preference. Only when the widget switch
 * differs from the loaded value does it store the settings model and publish SettingsChangedEvent
 * on a background task.
 */
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using Prism.Events;

namespace LorviVio.ViewModels.AppSettings;

/// <summary>
/// Loads the two text-to-speech switches and saves them when the page disappears: the widget one
/// in SettingsModel.TextToSpeech, the push-notification one in the preference that
/// TextToSpeechService reads.
/// </summary>
internal class TextToSpeechPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    private readonly ITaskManager _taskManager;
    private readonly IDatabaseService _databaseService;
    private readonly IEventAggregator _eventAggregator;

    /// <summary>
    /// True until the loaded widget flag has been copied to the page.
    /// </summary>
    private bool _isInitializing;

    private bool _isWidgetTextToSpeechEnabled;

    private bool _isPushNotificationsTextToSpeechEnabled;

    private SettingsModel? _settingsModel;

    public TextToSpeechPageViewModel(ITaskManager taskManager,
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

    public bool IsWidgetTextToSpeechEnabled
    {
        get => _isWidgetTextToSpeechEnabled;
        set => SetProperty(ref _isWidgetTextToSpeechEnabled, value);
    }

    public bool IsPushNotificationsTextToSpeechEnabled
    {
        get => _isPushNotificationsTextToSpeechEnabled;
        set => SetProperty(ref _isPushNotificationsTextToSpeechEnabled, value);
    }

    public void Initialize(INavigationParameters parameters)
    {
        // Read synchronously, so this switch is set before the settings load; a missing preference
        // counts as true.
        IsPushNotificationsTextToSpeechEnabled = Preferences.Get(PreferenceConstants.IsNotificationTextToSpeechEnabled, true);

        Task.Run(async () =>
        {
            _settingsModel = await _databaseService.GetSettingsAsync();

            _taskManager.InvokeOnMainThread(() =>
            {
                IsWidgetTextToSpeechEnabled = _settingsModel.TextToSpeech;
                IsInitializing = false;
            });
        });
    }

    public void OnAppearing()
    {
    }

    /// <summary>
    /// The preference is written at once; the widget setting only when settings loaded and it
    /// changed.
    /// </summary>
    public void OnDisappearing()
    {
        Preferences.Set(PreferenceConstants.IsNotificationTextToSpeechEnabled, IsPushNotificationsTextToSpeechEnabled);

        // For example, loaded TextToSpeech true with the switch still true means no write. If it
        // was switched off, the model gets false and is stored, and the event carries that same
        // model instance.
        if (_settingsModel is null ||
            _settingsModel.TextToSpeech == IsWidgetTextToSpeechEnabled)
        {
            return;
        }

        Task.Run(async () =>
        {
            _settingsModel.TextToSpeech = IsWidgetTextToSpeechEnabled;

            await _databaseService.UpdateSettingsAsync(_settingsModel);
            _eventAggregator.GetEvent<SettingsChangedEvent>().Publish(_settingsModel);
        });
    }
}
