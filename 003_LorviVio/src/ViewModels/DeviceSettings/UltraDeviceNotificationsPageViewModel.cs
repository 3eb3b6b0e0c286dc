/*
 * Loads one device by the Guid passed in navigation, copies its notification flags into bindable
 * switch properties, and saves each toggle back to the database through one shared OperatorModel
 * instance. Initialize fetches the device on a background task and only then sets _device, so
 * every command handler does nothing until that load completes. The tone row opens the tone page
 * with that same object, and OnNavigatedTo refreshes the shown tone text from it on return.
 * Blocking goes through the GSM service before anything local changes, while the two
 * text-to-speech switches change locally and are saved at once.
 */
using System;
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

/// <summary>
/// Notification settings of one Ultra device: blocking its push notifications (told to the server
/// first), reading its name and messages aloud, and its notification tone (Android only).
/// </summary>
internal partial class UltraDeviceNotificationsPageViewModel : BindableBase, IInitialize, INavigationAware
{
    #region Services

    private readonly ITaskManager _taskManager;

    private readonly INavigationService _navigationService;

    private readonly IDatabaseService _databaseService;

    private readonly IGsmService _gsmService;

    private readonly ICustomToastService _toastService;

    #endregion

    #region Properties

    /// <summary>
    /// Fixed at construction: true only when running on Android.
    /// </summary>
    [PrismProperty] private bool _customNotificationToneVisible;

    /// <summary>
    /// Stays null until the device load finishes, which is why OnNavigatedTo checks it before
    /// writing to it.
    /// </summary>
    [PrismProperty] private SettingsMenuItemModel _notificationToneItem;

    [PrismProperty] private bool _isPushNotificationsBlocked;

    [PrismProperty] private bool _isReadDeviceNameTextToSpeechEnabled;

    [PrismProperty] private bool _isReadOutMessageEnabled;

    /// <summary>
    /// The single OperatorModel this page edits and saves; null until the background load in
    /// Initialize finds the device, and every handler treats null as nothing to do.
    /// </summary>
    private OperatorModel _device;

    #endregion

    public UltraDeviceNotificationsPageViewModel(
        ITaskManager taskManager,
        INavigationService navigationService,
        IDatabaseService databaseService,
        IGsmService gsmService,
        ICustomToastService toastService)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _databaseService = databaseService;
        _gsmService = gsmService;
        _toastService = toastService;

        // Written to the field directly, so no change notification is raised during construction.
        _customNotificationToneVisible = DeviceInfo.Platform == DevicePlatform.Android;
    }

    public void Initialize(INavigationParameters parameters)
    {
        // Without the Guid parameter, all switches stay off and _device stays null, so every
        // command does nothing.
        if (!parameters.ContainsKey(NavigationConstants.UltraDeviceNotificationsNavigationModel))
        {
            return;
        }

        var deviceGuid = parameters.GetValue<Guid>(NavigationConstants.UltraDeviceNotificationsNavigationModel);

        // The lookup runs on a thread-pool task and Initialize returns without waiting; property
        // writes are marshalled back to the main thread below.
        Task.Run(async () =>
        {
            var device = await _databaseService.GetOperatorByGuidAsync(deviceGuid);

            if (device is null)
            {
                return;
            }

            _device = device;

            _taskManager.InvokeOnMainThread(() =>
            {
                IsPushNotificationsBlocked = device.BlockNotifications;
                IsReadDeviceNameTextToSpeechEnabled = device.TextToSpeechDeviceName;
                IsReadOutMessageEnabled = device.TextToSpeechMessage;
                // The row shows the stored tone name and runs NotificationToneTappedCommand when
                // tapped; its AutomationID is the localized title with spaces removed plus "Frm",
                // so a title of "Notification Tone" gives "NotificationToneFrm".
                NotificationToneItem = new SettingsMenuItemModel
                {
                    Title = LanguageResource.NotificationTone,
                    Description = "",
                    IsNewSetting = false,
                    SearchTags = [],
                    SelectedSettingsText = device.CustomNotificationTone,
                    OnTappedCommand = NotificationToneTappedCommand,
                    AutomationID = $"{LanguageResource.NotificationTone}Frm".Replace(" ", "")
                };
            });
        });
    }

    /// <summary>
    /// The tone page changes this page's device, so its tone is shown again on return.
    /// </summary>
    public void OnNavigatedTo(INavigationParameters parameters)
    {
        // Returning before the load finished, or when no device was found, leaves nothing to
        // refresh.
        if (_device is null || NotificationToneItem is null)
        {
            return;
        }

        // Reads from the in-memory _device rather than the database, so the text shows whatever
        // that object holds now.
        NotificationToneItem.SelectedSettingsText = _device.CustomNotificationTone;
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    #region Commands

    [PrismTapLockCommand]
    private async Task NotificationToneTappedCommandHandler()
    {
        // The row exists only after _device is set, so the value passed here is the loaded device.
        var parameters = new NavigationParameters
        {
            { NavigationConstants.UltraDeviceNotificationToneNavigationModel, _device }
        };

        await _navigationService.NavigateAsync(NavigationConstants.NotificationTonePage, parameters);
    }

    /// <summary>
    /// The server is asked for the inverted state first; the switch and the database change only
    /// after it confirms.
    /// </summary>
    [PrismTapLockCommand]
    private async Task BlockPushNotificationsCommandHandler()
    {
        if (_device is null)
        {
            return;
        }

        // Sends the wanted new state, not the current one: with the switch off (false), true is
        // sent to mute the device identified by DeviceId.
        if (!await _gsmService.MuteNotifications(!IsPushNotificationsBlocked, _device.DeviceId))
        {
            // On a failed request the switch, the model and the database all keep their old value,
            // and only a toast is shown.
            _toastService.Long(LanguageResource.CommunicationFailed);
            return;
        }

        // The order is flip the property, copy it into the model, then persist, so the database
        // receives the value the switch now shows.
        IsPushNotificationsBlocked = !IsPushNotificationsBlocked;
        _device.BlockNotifications = IsPushNotificationsBlocked;
        await _databaseService.UpdateOperatorAsync(_device);
    }

    [PrismTapLockCommand]
    private async Task ReadDeviceNameTextToSpeechCommandHandler()
    {
        if (_device is null)
        {
            return;
        }

        // No server call here: the flag is flipped and saved locally in the same flip, copy and
        // save order.
        IsReadDeviceNameTextToSpeechEnabled = !IsReadDeviceNameTextToSpeechEnabled;
        _device.TextToSpeechDeviceName = IsReadDeviceNameTextToSpeechEnabled;
        await _databaseService.UpdateOperatorAsync(_device);
    }

    [PrismTapLockCommand]
    private async Task ReadOutMessageCommandHandler()
    {
        if (_device is null)
        {
            return;
        }

        // Same local-only flip, copy and save as the device-name switch.
        IsReadOutMessageEnabled = !IsReadOutMessageEnabled;
        _device.TextToSpeechMessage = IsReadOutMessageEnabled;
        await _databaseService.UpdateOperatorAsync(_device);
    }

    #endregion
}
