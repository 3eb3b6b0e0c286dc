/*
 * Drives a device detail page: it loads one device handed over by navigation, shows its actions
 * and statuses, its inbox of notifications, its device info and network balance, and sends SMS
 * commands to the device. Initialize reads the device, loads data on a background task, then sets
 * the bindable properties on the main thread and completes _initializationCompleted. OnAppearing
 * awaits that task before starting IO status polling. Live updates arrive through event aggregator
 * handlers that OnAppearing subscribes and OnDisappearing unsubscribes. Action taps go through
 * ExecuteAction, which can require a double tap and always authenticates the user before sending
 * an activation.
 */
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using BoilerplateGenerator;
using Microsoft.Maui.ApplicationModel.Communication;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Enums.Security;
using LorviVio.Events;
using LorviVio.Events.AccessSharing;
using LorviVio.Events.Gsm;
using LorviVio.Events.Notifications;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.IoStateModel;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using LorviVio.Utilities;
using LorviVio.Utilities.Extensions;
using Newtonsoft.Json;
using Prism.AppModel;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Syncfusion.Maui.ListView;

namespace LorviVio.ViewModels.DeviceDetail;

internal partial class UltraDeviceDetailPageViewModel : BindableBase, IInitialize, IPageLifecycleAware, INavigationAware
{
    private readonly ITaskManager _taskManager;
    private readonly IDatabaseService _database;
    private readonly IGsmService _gsmService;
    private readonly ICustomToastService _toastService;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAlertService _alertService;
    private readonly IActivationService _activationService;
    private readonly INavigationService _navigationService;
    private readonly IAccessSharingService _accessSharingService;
    private readonly IUserAuthenticationService _userAuthenticationService;
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly Microsoft.Maui.Devices.IHapticFeedback _hapticFeedback;

    /// <summary>
    /// Guards ExecuteAction so only one activation is sent at a time. It is set just before
    /// SendActivation and cleared in the finally block, so a failed send does not leave it stuck.
    /// </summary>
    private bool _actionInProgress;
    /// <summary>
    /// Starts true and is passed to IoStateIdToColorMapper when IO updates arrive. Each item's own
    /// HighContrastModeActivated flag is set from _settings instead, in
    /// GetDeviceActionsAndStatuses.
    /// </summary>
    private bool _highContrastModeActivated = true;
    /// <summary>
    /// Null until Initialize loads it, and replaced whenever SettingsChangedEvent fires. While it
    /// is null, ExecuteAction skips the double-tap requirement and the high contrast flag defaults
    /// to false.
    /// </summary>
    private SettingsModel? _settings;
    /// <summary>
    /// One-second window for the second tap, created only at the end of Initialize's main-thread
    /// step. Until then the null-conditional calls in DoubleTapPassed and ResetDoubleTap do
    /// nothing.
    /// </summary>
    private TimerWithCancellation? _doubleTapTimer;
    /// <summary>
    /// Together with _doubleTapPreviousTriggerId, this records that one tap has been seen and on
    /// which IoNumber. ResetDoubleTap clears both, using -1 as "no previous tap".
    /// </summary>
    private bool _firstTapDetected;
    private int _doubleTapPreviousTriggerId;

    /// <summary>
    /// Indexes into DeviceInfoItems. The values must match the order in which GetDeviceInfoModels
    /// builds its seven items, or DeviceStatusUpdateEventHandler will write values into the wrong
    /// rows.
    /// </summary>
    private enum DeviceInfoEnum
    {
        DeviceType = 0,
        Voltage = 1,
        SignalStrength = 2,
        AntennaSelection = 3,
        FirmwareVersion = 4,
        ConnectionStatus = 5,
        Number = 6
    }

    /// <summary>
    /// Indexes into NetworkBalanceInfoItems, matching the order in GetNetworkBalanceInfoItems. Only
    /// LastUpdated (0) exists in the one-item, non-token list, so the token indices are valid only
    /// on the three-item list.
    /// </summary>
    private enum DeviceNetworkBalanceEnum
    {
        LastUpdated = 0,
        CallTokensRemaining = 1,
        SmsTokensRemaining = 2
    }

    /// <summary>
    /// Indexes into SmsButtons, matching the order in GetSmsButtonModels. SendSms uses it to switch
    /// IsLoading on the button that was tapped.
    /// </summary>
    private enum SettingButtonEnum
    {
        RebootDevice = 0,
        FormatDevice = 1,
        NetworkInfo = 2,
        NetworkBalance = 3,
        DeviceStatus = 4,
        IoStatus = 5,
        BalanceRecharge = 6,
        RunUssd = 7
    }

    /// <summary>
    /// Cached phone number of the registered user. AccessShareUpdatedEventHandler fetches it on
    /// first use and then uses it to find this user among the shared access users.
    /// </summary>
    private string? _registeredNumber;
    
    /// <summary>
    /// Stores the injected services and seeds the bindable fields with empty collections and
    /// placeholder items, so bindings have non-null values before Initialize fills them.
    /// IsInitializing starts true and NoMessages starts true until real data arrives.
    /// </summary>
    public UltraDeviceDetailPageViewModel(ITaskManager taskManager, IDatabaseService database, IGsmService gsmService, 
        ICustomToastService toastService, IEventAggregator eventAggregator, IAlertService alertService, 
        IActivationService activationService, INavigationService navigationService, IAccessSharingService accessSharingService, 
        IUserAuthenticationService userAuthenticationService, IUserRegistrationService userRegistrationService, 
        Microsoft.Maui.Devices.IHapticFeedback hapticFeedback)
    {
        _taskManager = taskManager;
        _database = database;
        _gsmService = gsmService;
        _toastService = toastService;
        _eventAggregator = eventAggregator;
        _alertService = alertService;
        _activationService = activationService;
        _navigationService = navigationService;
        _accessSharingService = accessSharingService;
        _userAuthenticationService = userAuthenticationService;
        _userRegistrationService = userRegistrationService;
        _hapticFeedback = hapticFeedback;
        
        _deviceActionsAndStatuses = new ObservableCollection<ActivationModel>();
        _isInitializing = true;
        _deviceInfoItems = GetDeviceInfoModels();
        _networkBalanceInfoItems = GetNetworkBalanceInfoItems();
        _actionStatusFrameLayoutControlTemplate = new ControlTemplate();
        // Treated as valid until AccessShareUpdatedEventHandler finds the share missing or
        // revoked.
        _isSharedDeviceValid = true;

        // Completed once, in Initialize. If Initialize returns early because the device parameter
        // is missing or null, this task never completes and OnAppearing never starts polling.
        _initializationCompleted = new TaskCompletionSource();
        _notifications = new ObservableCollection<NotificationModel>();
        _allNotifications = new List<NotificationModel>();
        _noMessages = true;
        _smsButtons = new ObservableCollection<SmsButtonModel>();
    }

    /// <summary>
    /// Expects an OperatorModel under "DeviceDetailPageDevice". Without it, the method returns
    /// quietly and the page keeps its placeholder state.
    /// </summary>
    public void Initialize(INavigationParameters parameters)
    {
        if (!parameters.ContainsKey("DeviceDetailPageDevice"))
        {
            return;
        }

        var device = parameters.GetValue<OperatorModel>("DeviceDetailPageDevice");
        if (device == null)
        {
            return;
        }
        
        // Database reads run off the UI thread. Property assignment is then marshalled to the main
        // thread, because bindable properties and observable collections are bound to views.
        Task.Run(async () =>
        {
            var initialNotifications = await _database.GetInitialNotificationsByDeviceGuidAsync(device.Uuid);
            var unreadNotificationCount = await _database.GetUnreadNotificationCountByDeviceGuidAsync(device.Uuid);
            _settings = await _database.GetSettingsAsync();
            
            await _taskManager.InvokeOnMainThreadAsync(async () =>
            {
                // Device has to be set before GetDeviceActionsAndStatuses runs, because that
                // method returns at once while _device is null.
                Device = device;
                await GetDeviceActionsAndStatuses();
                Notifications =
                    new ObservableCollection<NotificationModel>(initialNotifications);
                NoMessages = !initialNotifications.Any();
                UnreadNotificationCount = unreadNotificationCount;
                DeviceInfoItems[(int)DeviceInfoEnum.DeviceType].Value =
                    GsmDeviceTypeToStringMapper.Map(device.DeviceType);
                SmsButtons = GetSmsButtonModels();
                ShowSharedAccessSummary = device.IsSharedDevice;
                IsShareButtonVisible = !device.IsSharedDevice;
                // Admin tabs show only for a device the user owns (not shared) whose DeviceAdmin
                // flag is 1.
                IsAdminTabsVisible = device != null && device.IsSharedDevice == false && device.DeviceAdmin == 1; 
                IsInitializing = false;

                // For a shared device, the share's validity and this user's trigger count are
                // loaded now rather than waiting for an AccessShareUpdatedEvent.
                if (device.IsSharedDevice)
                {
                    AccessShareUpdatedEventHandler();
                }
            });
            
            _doubleTapTimer = new TimerWithCancellation(TimeSpan.FromSeconds(1), DoubleTapTimerCallback);
            // Signals OnAppearing that _device is set and polling may start. TrySetResult does not
            // throw if the task has already been completed.
            _initializationCompleted.TrySetResult();

            // The reply is delivered through DeviceStatusUpdateEvent and applied by
            // DeviceStatusUpdateEventHandler, which also stores _deviceStatus for the SMS
            // commands.
            _gsmService.RequestDeviceStatus(device.DeviceId);
            
            // The full notification list is loaded after the first render. Notifications keeps
            // showing the initial batch until InboxLoadMoreCommandHandler copies _allNotifications
            // into it.
            initialNotifications = await _database.GetNotificationsByDeviceGuidAsync(device.Uuid);
            _allNotifications = initialNotifications;
            
            // Relies on GetSettingsAsync having returned settings. Only Compact chooses the
            // compact template; every other layout value falls back to the comfortable one.
            ActionStatusFrameLayoutSetting = _settings!.SelectedActionStatusFrameLayout;
            ActionStatusFrameLayoutControlTemplate =
                ActionStatusFrameLayoutSetting == ActionStatusFrameLayoutEnum.Compact
                    ? (ControlTemplate)Application.Current!.Resources["ActionStatusFrameCompactLayout"]
                    : (ControlTemplate)Application.Current!.Resources["ActionStatusFrameComfortableLayout"];
        });
    }

    /// <summary>
    /// Every subscription here is undone in OnDisappearing, so handlers receive events only while
    /// the page is visible.
    /// </summary>
    public void OnAppearing()
    {
        _eventAggregator.GetEvent<DeviceRemovedEvent>().Subscribe(DeviceRemovedEventHandler);
        _eventAggregator.GetEvent<DevicesUpdatedEvent>().Subscribe(DevicesUpdatedEventHandler);
        _eventAggregator.GetEvent<IoStatusUpdateEvent>().Subscribe(IoStatusUpdateEventHandler);
        _eventAggregator.GetEvent<DeviceStatusUpdateEvent>().Subscribe(DeviceStatusUpdateEventHandler);
        _eventAggregator.GetEvent<NotificationGeneratedEvent>().Subscribe(NotificationGeneratedEventHandler);
        _eventAggregator.GetEvent<DeviceOfflineEvent>().Subscribe(DeviceOfflineEventHandler);
        _eventAggregator.GetEvent<AirtimeRefreshedEvent>().Subscribe(AirtimeRefreshedEventHandler);
        _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Subscribe(AccessShareUpdatedEventHandler);
        _eventAggregator.GetEvent<AccessShareNewCreatedEvent>().Subscribe(AccessShareNewCreatedEventHandler);
        _eventAggregator.GetEvent<SettingsChangedEvent>().Subscribe(SettingsChangedEventHandler);
        _eventAggregator.GetEvent<NoConnectionEvent>().Subscribe(NoConnectionEventHandler);

        // Waits for Initialize so that _device is set. The device's RefreshPermission is passed
        // through to the poll.
        Task.Run(async () =>
        {
            await _initializationCompleted.Task;
            if (_device != null)
            {
                _gsmService.StartIoStatusPoll(_device.DeviceId, _device.RefreshPermission);
            }
        });
    }

    public void OnDisappearing()
    {
        _eventAggregator.GetEvent<DeviceRemovedEvent>().Unsubscribe(DeviceRemovedEventHandler);
        _eventAggregator.GetEvent<DevicesUpdatedEvent>().Unsubscribe(DevicesUpdatedEventHandler);
        _eventAggregator.GetEvent<IoStatusUpdateEvent>().Unsubscribe(IoStatusUpdateEventHandler);
        _eventAggregator.GetEvent<DeviceStatusUpdateEvent>().Unsubscribe(DeviceStatusUpdateEventHandler);
        _eventAggregator.GetEvent<NotificationGeneratedEvent>().Unsubscribe(NotificationGeneratedEventHandler);
        _eventAggregator.GetEvent<DeviceOfflineEvent>().Unsubscribe(DeviceOfflineEventHandler);
        _eventAggregator.GetEvent<AirtimeRefreshedEvent>().Unsubscribe(AirtimeRefreshedEventHandler);
        _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Unsubscribe(AccessShareUpdatedEventHandler);
        _eventAggregator.GetEvent<AccessShareNewCreatedEvent>().Unsubscribe(AccessShareNewCreatedEventHandler);
        _eventAggregator.GetEvent<SettingsChangedEvent>().Unsubscribe(SettingsChangedEventHandler);
        _eventAggregator.GetEvent<NoConnectionEvent>().Unsubscribe(NoConnectionEventHandler);
    }

    /// <summary>
    /// Ignores any command parameter that is not an UltraDeviceDetailTabEnum.
    /// </summary>
    [PrismCommand]
    private void TabSelectedCommandHandler(object indexObject)
    {
        if (indexObject is not UltraDeviceDetailTabEnum tab)
        {
            return;
        }

        SwitchTab(tab);
    }

    /// <summary>
    /// ReadNotifications runs before SelectedTabIndex changes, so it checks the tab being left.
    /// Leaving the Inbox marks its notifications read, and any open selection mode is closed first.
    /// </summary>
    private void SwitchTab(UltraDeviceDetailTabEnum tab)
    {
        ReadNotifications();
        CloseSelectionSnackbar();

        SelectedTabIndex = (int)tab;
    }

    /// <summary>
    /// Fields marked PrismProperty back the bindable properties that the rest of the class uses by
    /// their capitalised names, for example _device behind Device.
    /// </summary>
    [PrismProperty] private ObservableCollection<ActivationModel> _deviceActionsAndStatuses;
    [PrismProperty] private bool _isInitializing;
    [PrismProperty] private OperatorModel? _device;
    [PrismProperty] private ObservableCollection<InfoItemModel> _deviceInfoItems;
    [PrismProperty] private ObservableCollection<InfoItemModel> _networkBalanceInfoItems;
    [PrismProperty] private string? _airtimeBalanceMessage;
    [PrismProperty] private int _selectedTabIndex;
    [PrismProperty] private ActionStatusFrameLayoutEnum _actionStatusFrameLayoutSetting;
    [PrismProperty] private ControlTemplate _actionStatusFrameLayoutControlTemplate;
    [PrismProperty] private bool _isSharedDeviceValid;
    [PrismProperty] private SharedAccessModel? _sharedAccess;
    [PrismProperty] private bool _showSharedAccessSummary;
    [PrismProperty] private bool _isShareButtonVisible;
    [PrismProperty] private bool _isAdminTabsVisible;

    /// <summary>
    /// Only stores the new settings. Already loaded items keep their high contrast flag, and the
    /// layout template keeps its value, until they are reloaded.
    /// </summary>
    private void SettingsChangedEventHandler(SettingsModel settings)
    {
        _settings = settings;
    }

    private void DeviceRemovedEventHandler(OperatorModel device)
    {
    }

    /// <summary>
    /// Reloads the activation list, then re-reads this device by its Uuid. A null result from the
    /// database hides the admin tabs, because of the null check in the visibility expression.
    /// </summary>
    private void DevicesUpdatedEventHandler()
    {
        Task.Run(async () =>
        {
            await GetDeviceActionsAndStatuses();
            var device = await _database.GetOperatorByGuidAsync(Device.Uuid);
            
            _taskManager.InvokeOnMainThread(() =>
            {
                Device = device;
                IsAdminTabsVisible = device != null && device.IsSharedDevice == false && device.DeviceAdmin == 1; 
            });
        });
    }

    /// <summary>
    /// Ignores updates for other devices. IOList is indexed by IoNumber - 1, so an item with
    /// IoNumber 1 reads IOList[0].
    /// </summary>
    private void IoStatusUpdateEventHandler(Root ioStateModel)
    {
        if (_device == null)
        {
            return;
        }

        if (ioStateModel.DeviceId != _device.DeviceId)
        {
            return;
        }

        foreach (var actionOrStatus in _deviceActionsAndStatuses)
        {
            // Refreshed on every update from the phone's current connectivity, so an item that was
            // marked offline recovers once internet access returns.
            actionOrStatus.OfflineModeActivated = Connectivity.NetworkAccess != NetworkAccess.Internet;

            // Plain action items get a description and colours. Status, gate status and door
            // status items also get their icon re-mapped from the new description, for example an
            // open or closed gate image.
            if (actionOrStatus.Type is not (GsmActionTypeEnum.Status
                or GsmActionTypeEnum.GateStatus or GsmActionTypeEnum.DoorStatus))
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    var ioState = ioStateModel.IOList[actionOrStatus.IoNumber - 1];
                    actionOrStatus.IoStateDescription = IoStateToDescriptionMapper.Map(ioState.IOStateID,
                        actionOrStatus.OnStateName, actionOrStatus.OffStateName);
                    actionOrStatus.IoStateColor = IoStateIdToColorMapper.MapWithCustom(actionOrStatus,
                        _highContrastModeActivated);
                    actionOrStatus.StatusLabelColor =
                        GsmStateDescriptionToStatusLabelColorMapper.Map(actionOrStatus);
                });
            }
            else
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    var ioState = ioStateModel.IOList[actionOrStatus.IoNumber - 1];
                    actionOrStatus.IoStateDescription = IoStateToDescriptionMapper.Map(ioState.IOStateID,
                        actionOrStatus.OnStateName, actionOrStatus.OffStateName);
                    actionOrStatus.IoStateColor = IoStateIdToColorMapper.MapWithCustom(actionOrStatus,
                        _highContrastModeActivated);
                    actionOrStatus.IconUri = GsmGateStatusImageMapper.Map(actionOrStatus.IoStateDescription,
                        actionOrStatus.Type, actionOrStatus.IconUri);
                    actionOrStatus.StatusLabelColor =
                        GsmStateDescriptionToStatusLabelColorMapper.Map(actionOrStatus);
                });
            }
        }
    }

    /// <summary>
    /// Marks every item offline with an Unknown state and a grey label, but only for this page's
    /// device. It runs on the caller's thread, not through _taskManager.
    /// </summary>
    private void DeviceOfflineEventHandler(int deviceId)
    {
        if (deviceId != _device?.DeviceId)
        {
            return;
        }

        foreach (var action in _deviceActionsAndStatuses)
        {
            action.OfflineModeActivated = true;
            action.IoStateDescription = LanguageResource.Unknown;
            action.StatusLabelColor = Colors.Gray;
        }
    }

    /// <summary>
    /// Runs only for shared devices, both from Initialize and on AccessShareUpdatedEvent. It loads
    /// the share by SharedAccessGuid and validates it.
    /// </summary>
    private void AccessShareUpdatedEventHandler()
    {
        if (Device == null || Device?.IsSharedDevice == false)
        {
            return;
        }

        Task.Run(async () =>
        {
            var sharedAccess = await _database.GetSharedAccessByGuidAsync(Device.SharedAccessGuid);

            _taskManager.InvokeOnMainThread(async () =>
            {
                // A share that is missing, revoked by its user or revoked by an administrator
                // marks the device invalid. SharedAccess keeps its previous value in that case.
                if (sharedAccess == null || sharedAccess.AccessRevoked == true ||
                    sharedAccess.AccessRevokedByAdministrator == true)
                {
                    IsSharedDeviceValid = false;
                    return;
                }

                IsSharedDeviceValid = true;
                SharedAccess = sharedAccess;

                if (_registeredNumber == null)
                {
                    var registeredUser = await _userRegistrationService.GetUserAsync();
                    _registeredNumber = registeredUser.Number;
                }

                // The current user is matched by phone number. If no entry matches, SharedAccess
                // is shown without this user's accepted flag or trigger count.
                var sharedAccessUser =
                    sharedAccess.Users.FirstOrDefault(x => x.User.Number == _registeredNumber);

                if (sharedAccessUser == null)
                {
                    return;
                }

                SharedAccess.AcceptedByMe = sharedAccessUser.Accepted;
                SharedAccess.CurrentTriggerCount = sharedAccessUser.CurrentTriggerCount;
            });
        });
    }

    /// <summary>
    /// async void because it is an event callback, so an exception from GenerateWelcomeMessage is
    /// not observed by the caller.
    /// </summary>
    private async void AccessShareNewCreatedEventHandler()
    {
        await _accessSharingService.GenerateWelcomeMessage();
    }

    /// <summary>
    /// Shows or hides the no-connection indicator through NoConnectionVisible.
    /// </summary>
    private void NoConnectionEventHandler(bool noConnection)
    {
        NoConnectionVisible = noConnection;
    }
    [PrismProperty] private bool _noConnectionVisible;

    private readonly TaskCompletionSource _initializationCompleted;

    /// <summary>
    /// Single and double taps both go to ExecuteAction. When double-tap activation is enabled, the
    /// confirmation comes from two ExecuteAction calls on the same item, tracked by
    /// DoubleTapPassed.
    /// </summary>
    [PrismCommand]
    public async void ActionTappedCommandHandler(ItemTappedEventArgs tappedItem)
    {
        if (tappedItem.DataItem is not ActivationModel action)
        {
            return;
        }

        await ExecuteAction(action);
    }

    [PrismCommand]
    public async void ActionDoubleTappedCommandHandler(ItemDoubleTappedEventArgs doubleTappedItem)
    {
        if (doubleTappedItem.DataItem is not ActivationModel action)
        {
            return;
        }

        await ExecuteAction(action);
    }

    /// <summary>
    /// Sends an activation only for Action and LatchingAction items. Every other type is ignored
    /// without feedback.
    /// </summary>
    private async Task ExecuteAction(ActivationModel? action)
    {
        if (action?.Type is not (GsmActionTypeEnum.Action or GsmActionTypeEnum.LatchingAction))
        {
            return;
        }

        // Haptic feedback fires before any other check, so taps that are then rejected (in
        // progress, awaiting the second tap, failed authentication) still vibrate.
        if (PlatformHardware.IsIos())
        {
            _hapticFeedback.Perform(Microsoft.Maui.Devices.HapticFeedbackType.LongPress);
        }
        else
        {
            Vibration.Vibrate(TimeSpan.FromMilliseconds(100));
        }

        // A second tap while an activation is pending only shows a toast. It does not queue
        // another send.
        if (_actionInProgress)
        {
            _toastService.Short(LanguageResource.ActionInProgress);
            return;
        }

        // The first tap arms the double-tap window and returns here. Only a second tap on the same
        // IoNumber within one second continues to authentication.
        if (_settings != null && _settings.AppRequiresDoubleTapActivations && !DoubleTapPassed(action))
        {
            return;
        }

        if (_device == null)
        {
            return;
        }

        // Every activation needs a successful authentication. Any other status ends the attempt
        // without changing the item's state.
        var authResult = await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Action);
        if (authResult.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
        {
            return;
        }

        try
        {
            _actionInProgress = true;
            action.State = ActionFrameState.Pending;
            var response = await _gsmService.SendActivation(_device.DeviceId, action.IoNumber,
                _device.IsDemoOperator);
            // For example, ACTIVATION_DEVICE_OFFLINE gives Failed, ACTIVATION_OK gives Success,
            // and any response not listed falls back to Idle.
            action.State = response switch
            {
                ActivationResponseEnum.ACTIVATION_OK => ActionFrameState.Success,
                ActivationResponseEnum.ACTIVATION_TIMEOUT or ActivationResponseEnum.ACTIVATION_FAILED
                    or ActivationResponseEnum.ACTIVATION_TIME_BARRED or ActivationResponseEnum.ACTIVATION_DEVICE_OFFLINE
                    or ActivationResponseEnum.ACTIVATION_COUNTER_EXCEEDED or ActivationResponseEnum.ACCCESS_SHARE_EXPIRED
                    => ActionFrameState.Failed,
                _ => ActionFrameState.Idle
            };
            Vibration.Vibrate(TimeSpan.FromMilliseconds(500));
        }
        catch (Exception ex)
        {
            // An exception from SendActivation shows as Failed rather than leaving the item
            // Pending.
            Console.WriteLine(ex);
            action.State = ActionFrameState.Failed;
        }
        finally
        {
            // Cleared in finally so that both success and exception allow the next activation.
            _actionInProgress = false;

            _taskManager.InvokeOnMainThreadAfterDelay(
                TimeSpan.FromSeconds(2), () =>
                {
                    // After two seconds, Success or Failed goes back to Idle. A Pending state is
                    // left alone so that a newer send on the same item is not cleared by an older
                    // timer.
                    if (action.State != ActionFrameState.Pending)
                    {
                        action.State = ActionFrameState.Idle;
                    }
                });
        }
    }

    /// <summary>
    /// Long press adds the item to favourites. An item that is already a favourite only gets a
    /// toast; otherwise the user confirms, authenticates, and the item is passed to AddFavorites as
    /// a one-item list.
    /// </summary>
    [PrismCommand]
    private async void ActionHoldCommandHandler(ItemLongPressEventArgs longPressedItem)
    {
        var action = longPressedItem.DataItem as ActivationModel;
        if (action is { Favorite: true })
        {
            _toastService.Short(LanguageResource.AlreadyAdded);
            return;
        }

        if (!await _alertService.DisplayAlert(LanguageResource.Favorites,
                LanguageResource.AddToFavorites, LanguageResource.Yes, LanguageResource.Cancel))
        {
            return;
        }

        var authResult = await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Action);
        if (authResult.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
        {
            return;
        }

        if (action != null)
        {
            await _activationService.AddFavorites(new List<ActivationModel> { action });
        }

        _toastService.Short(LanguageResource.AddedToFavorites);
    }

    /// <summary>
    /// Opens DeviceSettingsPage with the device's Uuid, not the model, so that page loads its own
    /// copy.
    /// </summary>
    [PrismCommand]
    public void DeviceSettingsTappedCommandHandler()
    {
        if (_device == null)
        {
            return;
        }

        var parameters = new NavigationParameters();
        parameters.Add("DeviceSettingsPageNavigationModel", _device.Uuid);
        _taskManager.InvokeOnMainThread(() => { _navigationService.NavigateAsync("DeviceSettingsPage", parameters); });
    }

    /// <summary>
    /// Sharing needs internet access, share permission for this device and a successful
    /// authentication, checked in that order. Each failure stops the flow, and only the first one
    /// shows an alert here.
    /// </summary>
    [PrismCommand]
    public async void ShareTappedCommandHandler()
    {
        if (_device == null)
        {
            return;
        }

        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await _alertService.DisplayAlert(LanguageResource.VisitorAccessSharingTitle,
                LanguageResource.InternetAccessRequired,
                LanguageResource.Ok, "");
            return;
        }

        var shareAccessPermission = await _accessSharingService.CheckPermissionToShareAccess(_device);
        if (!shareAccessPermission)
        {
            return;
        }

        var authResult = await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Action);
        if (authResult.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
        {
            return;
        }

        var parameters = new NavigationParameters();
        // PassOnSelection mode makes the selection page forward the chosen actions to
        // AddEditSharedAccessPage instead of saving them itself.
        parameters.Add("ActionStatusSelectionPageNavigationModel",
            new ActionStatusSelectionNavigationModel
            {
                DeviceGuid = _device.Uuid,
                PageMode = ActionStatusSelectionPageModeEnum.PassOnSelection,
                PassOnSelectionTargetUri = "AddEditSharedAccessPage"
            });
        _taskManager.InvokeOnMainThread(async () =>
        {
            await _navigationService.NavigateAsync("ActionStatusSelectionPage", parameters);
        });
    }

    /// <summary>
    /// Reloads this device's activations and replaces DeviceActionsAndStatuses as a whole on the
    /// main thread. IsInitializing is set on the caller's thread and cleared only after the new
    /// collection is assigned.
    /// </summary>
    private async Task GetDeviceActionsAndStatuses()
    {
        if (_device == null)
        {
            return;
        }

        IsInitializing = true;

        await Task.Run(async () =>
        {
            var actionsAndStatuses = await _database.GetActivationsByOperatorGuidAsync(_device.Uuid);
            // Reorder(false) sets the display order before the per-item flags are applied.
            actionsAndStatuses = actionsAndStatuses.Reorder(false).Select(actionStatusModel =>
            {
                // The high contrast flag comes from the loaded settings, and falls back to false
                // when _settings is still null.
                actionStatusModel.HighContrastModeActivated = _settings?.HighContrastModeActivated ?? false;
                // Gate and door status icons depend on their stored description, so they are
                // re-mapped here before the first IO update arrives.
                if (actionStatusModel.Type is GsmActionTypeEnum.GateStatus or GsmActionTypeEnum.DoorStatus)
                {
                    actionStatusModel.IconUri = GsmGateStatusImageMapper.Map(actionStatusModel.IoStateDescription,
                        actionStatusModel.Type, actionStatusModel.IconUri);
                }

                actionStatusModel.OfflineModeActivated = Connectivity.NetworkAccess != NetworkAccess.Internet;
                return actionStatusModel;
            }).ToList();

            _taskManager.InvokeOnMainThread(() =>
            {
                DeviceActionsAndStatuses = new ObservableCollection<ActivationModel>(actionsAndStatuses);
                IsInitializing = false;
            });
        });
    }

    /// <summary>
    /// The default, token-based list has three rows in DeviceNetworkBalanceEnum order. The
    /// non-token list has only the LastUpdated row, used when the airtime message has no call and
    /// SMS token counts.
    /// </summary>
    private static ObservableCollection<InfoItemModel> GetNetworkBalanceInfoItems(bool isTokenBasedUltra = true)
    {
        if (isTokenBasedUltra == false)
        {
            return new ObservableCollection<InfoItemModel>
            {
                new()
                {
                    Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Update,
                    Description = LanguageResource.UltraInfoLastUpdated,
                    Value = LanguageResource.Unknown,
                },
            };
        }
        else
        {
            return new ObservableCollection<InfoItemModel>
            {
                new()
                {
                    Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Update,
                    Description = LanguageResource.UltraInfoLastUpdated,
                    Value = LanguageResource.Unknown,
                },
                new()
                {
                    Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.CallToAction,
                    Description = LanguageResource.UltraInfoCallTokensRemaining,
                    Value = LanguageResource.Unknown,
                },
                new()
                {
                    Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Message,
                    Description = LanguageResource.UltraInfoSmsTokensRemaining,
                    Value = LanguageResource.Unknown,
                }
            };
        }
    }

    /// <summary>
    /// Builds seven rows in DeviceInfoEnum order, all starting as Unknown. Initialize fills
    /// DeviceType, and DeviceStatusUpdateEventHandler fills the rest.
    /// </summary>
    private static ObservableCollection<InfoItemModel> GetDeviceInfoModels()
    {
        return new ObservableCollection<InfoItemModel>
        {
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.CellTower,
                Description = LanguageResource.UltraInfoDeviceType,
                Value = LanguageResource.Unknown
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.BatteryCharging20,
                Description = LanguageResource.UltraInfoVoltage,
                Value = LanguageResource.Unknown
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.SignalCellularAlt,
                Description = LanguageResource.UltraInfoSignalStrength,
                Value = LanguageResource.Unknown
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.CellTower,
                Description = LanguageResource.UltraInfoAntennaSelection,
                Value = LanguageResource.Unknown
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Memory,
                Description = LanguageResource.UltraInfoFirmwareVersion,
                Value = LanguageResource.Unknown
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.CellTowerOutline,
                Description = LanguageResource.UltraInfoConnectionStatus,
                Value = LanguageResource.Unknown
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Phone,
                Description = LanguageResource.UltraInfoDeviceNumber,
                Value = LanguageResource.Unknown
            }
        };
    }

    /// <summary>
    /// The first tap on an IoNumber resets every other item to Idle, records the IoNumber, restarts
    /// the timer and returns false. Example: a tap on IO 3 waits; a second tap on IO 3 within one
    /// second resets the state and returns true; a tap on IO 5 instead starts a new wait for IO 5.
    /// </summary>
    private bool DoubleTapPassed(ActivationModel action)
    {
        var triggerId = action.IoNumber;

        if (!_firstTapDetected || triggerId != _doubleTapPreviousTriggerId)
        {
            foreach (var item in _deviceActionsAndStatuses)
            {
                if (item.State != ActionFrameState.Idle)
                {
                    item.State = ActionFrameState.Idle;
                }
            }

            _doubleTapPreviousTriggerId = triggerId;
            _firstTapDetected = true;
            _doubleTapTimer?.Stop();
            // Stop before Start restarts the one-second window, so each new first tap gets the
            // full second.
            _doubleTapTimer?.Start();
            action.State = ActionFrameState.WaitingForDoubleTap;
            return false;
        }

        ResetDoubleTap();
        return true;
    }

    /// <summary>
    /// Runs when the second tap does not arrive in time. It returns the waiting item to Idle,
    /// clears the double-tap state and shows a toast telling the user to double tap.
    /// </summary>
    private void DoubleTapTimerCallback()
    {
        var action = _deviceActionsAndStatuses.FirstOrDefault(x => x.IoNumber == _doubleTapPreviousTriggerId);
        if (action != null)
        {
            action.State = ActionFrameState.Idle;
        }

        ResetDoubleTap();
        _toastService.Short(LanguageResource.DoubleTapToSendAction);
    }

    private void ResetDoubleTap()
    {
        _doubleTapTimer?.Stop();
        _firstTapDetected = false;
        _doubleTapPreviousTriggerId = -1;
    }

    /// <summary>
    /// Notifications is the visible list; _allNotifications holds every loaded notification for the
    /// device. Selection state is counted against the visible list.
    /// </summary>
    [PrismProperty] private ObservableCollection<NotificationModel> _notifications;
    private List<NotificationModel> _allNotifications;
    [PrismProperty] private bool _noMessages;
    [PrismProperty] private int _notificationSelectionCount;
    [PrismProperty] private bool _isSelectionModeActive;
    [PrismProperty] private bool _isAllSelected;
    [PrismProperty] private int _unreadNotificationCount;

    /// <summary>
    /// Compares only the counts. When they differ, the visible list is replaced by a copy of the
    /// full list.
    /// </summary>
    [PrismCommand]
    private void InboxLoadMoreCommandHandler()
    {
        if (_notifications.Count == _allNotifications.Count)
        {
            return;
        }

        Notifications = new ObservableCollection<NotificationModel>(_allNotifications);
    }

    /// <summary>
    /// Loads every notification before entering selection mode, so a later select-all or delete
    /// covers the full list. The pressed item is found again in the rebuilt collection by Timestamp
    /// and OperatorGuid.
    /// </summary>
    [PrismCommand]
    private void NotificationLongPressCommandHandler(ItemLongPressEventArgs longPressedItem)
    {
        if (longPressedItem.DataItem is not NotificationModel notification)
        {
            return;
        }

        InboxLoadMoreCommandHandler();

        IsSelectionModeActive = true;

        var notificationToSelect = Notifications.Where(x => x.Timestamp == notification.Timestamp && x.OperatorGuid == notification.OperatorGuid).FirstOrDefault();
        if(notificationToSelect == null)
        {
            return;
        }

        SelectNotification(notificationToSelect);
    }

    /// <summary>
    /// Outside selection mode, tapping a notification does nothing.
    /// </summary>
    [PrismCommand]
    private void NotificationTappedCommandHandler(ItemTappedEventArgs itemTapped)
    {
        if (itemTapped.DataItem is not NotificationModel notification)
        {
            return;
        }
        
        if (IsSelectionModeActive == false)
        {
            return;
        }

        SelectNotification(notification);
    }

    /// <summary>
    /// Toggles one notification and keeps the count in step. Example: with 3 visible notifications
    /// and 2 selected, selecting the third gives a count of 3, and IsAllSelected becomes true.
    /// </summary>
    private void SelectNotification(NotificationModel notification)
    {
        notification.IsSelected = !notification.IsSelected;
        if (notification.IsSelected)
        {
            ++NotificationSelectionCount;
            IsAllSelected = NotificationSelectionCount == _notifications.Count;
        }
        else
        {
            --NotificationSelectionCount;
            IsAllSelected = NotificationSelectionCount == _notifications.Count;
        }
    }

    /// <summary>
    /// Toggles all notifications at once and rebuilds the collection around the same instances, so
    /// the list view redraws the selection marks.
    /// </summary>
    [PrismCommand]
    private void SelectAllNotificationsCommandHandler()
    {
        IsAllSelected = !IsAllSelected;
        if (IsAllSelected)
        {
            NotificationSelectionCount = _notifications.Count;
        }
        else
        {
            NotificationSelectionCount = 0;
        }

        Notifications = new ObservableCollection<NotificationModel>(_notifications.Select(notification =>
        {
            notification.IsSelected = IsAllSelected;
            return notification;
        }).ToList());
    }

    /// <summary>
    /// Splits the visible list into selected and kept items. Selection mode starts from the
    /// long-press handler, which first loads the full list, so the kept items become the new
    /// _allNotifications.
    /// </summary>
    [PrismCommand]
    private void DeleteNotificationsCommandHandler()
    {
        var notificationsToRemove = _notifications.Where(x => x.IsSelected == true).ToList();
        var notificationToKeep = _notifications.Where(x => x.IsSelected == false).ToList();

        _allNotifications = notificationToKeep;
        _taskManager.InvokeOnMainThread(() =>
        {
            Notifications = new ObservableCollection<NotificationModel>(_allNotifications);
        });

        // The database delete runs in the background after the UI has been updated.
        // NotificationsChangedEvent is published only after the delete completes.
        Task.Run(async () =>
        {
            await _database.DeleteNotificationsAsync(notificationsToRemove);
            _eventAggregator.GetEvent<NotificationsChangedEvent>().Publish();
        }); 
        
        CloseSelectionSnackbar();
    }

    [PrismCommand]
    private void CloseSelectionSnackbarCommandHandler()
    {
        CloseSelectionSnackbar();
    }

    /// <summary>
    /// Does nothing outside selection mode. Otherwise it clears every selection, and it sets
    /// NoMessages when deletion has emptied the list; it never sets NoMessages back to false.
    /// </summary>
    private void CloseSelectionSnackbar()
    {
        if (IsSelectionModeActive == false)
        {
            return;
        }

        _taskManager.InvokeOnMainThread(() =>
        {
            IsSelectionModeActive = false;
            IsAllSelected = false;
            NotificationSelectionCount = 0;
            Notifications = new ObservableCollection<NotificationModel>(Notifications.Select(notification =>
            {
                notification.IsSelected = false;
                return notification;
            }).ToList());

            if(Notifications.Count == 0)
            {
                NoMessages = true;
            }
        });
    }

    /// <summary>
    /// Ignores notifications for other devices, and duplicates with the same Timestamp and
    /// OperatorGuid as one already shown. A new one goes to the top of both lists and raises the
    /// unread count.
    /// </summary>
    private void NotificationGeneratedEventHandler(NotificationModel notification)
    {
        if (notification.OperatorGuid != Device?.Uuid)
        {
            return;
        }

        var fromDb = Notifications.Where(x => x.Timestamp == notification.Timestamp && x.OperatorGuid == notification.OperatorGuid).FirstOrDefault();
        if(fromDb != null)
        {
            return;
        }

        _taskManager.InvokeOnMainThread(() =>
        {
            Notifications.Insert(0, notification);
            _allNotifications.Insert(0, notification);
            UnreadNotificationCount++;
            NoMessages = false;
        });
    }

    /// <summary>
    /// Acts only while the Inbox tab is selected, there are unread items and a device is set. It
    /// marks the device's notifications read in the database, tells other listeners, then marks the
    /// visible items read and zeroes the count.
    /// </summary>
    private void ReadNotifications()
    {
        if (SelectedTabIndex != (int)UltraDeviceDetailTabEnum.Inbox || UnreadNotificationCount == 0 || Device == null)
        {
            return;
        }

        Task.Run(async () =>
        {
            await _database.ReadNotificationsByDeviceGuidAsync(Device.Uuid);
            _eventAggregator.GetEvent<NotificationsChangedEvent>().Publish();
            _taskManager.InvokeOnMainThread(() =>
            {
                Notifications = new ObservableCollection<NotificationModel>(_notifications.ToList().Select(
                    notification =>
                    {
                        notification.Read = true;
                        return notification;
                    }));
                UnreadNotificationCount = 0;
            });
        });
    }

    /// <summary>
    /// The refreshing indicator is cleared by DeviceStatusUpdateEventHandler when a status reply
    /// for this device arrives, whether it succeeded or not.
    /// </summary>
    [PrismCommand]
    void RefreshDeviceInfoCommandHandler()
    {
        IsDeviceInfoRefreshing = true;
        _gsmService.RequestDeviceStatus(Device.DeviceId);
    }
    [PrismProperty] private bool _isDeviceInfoRefreshing;

    /// <summary>
    /// The indicator is cleared both when RequestAirtime's task completes and in
    /// AirtimeRefreshedEventHandler, whichever runs.
    /// </summary>
    [PrismCommand]
    void RefreshNetworkBalanceCommandHandler()
    {
        IsNetworkBalanceRefreshing = true;

        Task.Run(async () =>
        {
            await _gsmService.RequestAirtime(Device.DeviceId);
            _taskManager.InvokeOnMainThread(() => { IsNetworkBalanceRefreshing = false; });
        });
    }
    [PrismProperty] private bool _isNetworkBalanceRefreshing;

    /// <summary>
    /// Last successful status for this device. IsDeviceStatusOkay and SendSms read its Number as
    /// the SMS recipient.
    /// </summary>
    private DeviceStatus? _deviceStatus;

    /// <summary>
    /// Ignores replies without a status or for another device. A failed reply stops the spinner but
    /// leaves the shown values unchanged.
    /// </summary>
    private void DeviceStatusUpdateEventHandler(DeviceStatusUpdate deviceStatusUpdate)
    {
        if (deviceStatusUpdate.DeviceStatus == null)
        {
            return;
        }
        if (Device?.DeviceId != deviceStatusUpdate.DeviceStatus.DeviceId)
        {
            return;
        }

        IsDeviceInfoRefreshing = false;

        if (!deviceStatusUpdate.Success)
        {
            return;
        }

        _deviceStatus = deviceStatusUpdate.DeviceStatus;

        // Example: Voltage 12.4 is shown as "12.4 V", and Signal 3 as "3/5". Antenna is cast to
        // AntennaSelectionEnum before mapping it to text.
        _deviceInfoItems[(int)DeviceInfoEnum.Voltage].Value = _deviceStatus.Voltage + " V";
        _deviceInfoItems[(int)DeviceInfoEnum.SignalStrength].Value = $"{_deviceStatus.Signal}/5";
        _deviceInfoItems[(int)DeviceInfoEnum.AntennaSelection].Value =
            GsmAntennaToStringMapper.Map((AntennaSelectionEnum)_deviceStatus.Antenna);
        _deviceInfoItems[(int)DeviceInfoEnum.FirmwareVersion].Value = _deviceStatus.Firmware;
        _deviceInfoItems[(int)DeviceInfoEnum.ConnectionStatus].Value = _deviceStatus.OnlineStatus;
        _deviceInfoItems[(int)DeviceInfoEnum.Number].Value = _deviceStatus.Number;
        // The row values are changed in place, then wrapped in a new collection so the binding
        // sees a property change and redraws.
        _taskManager.InvokeOnMainThread(() =>
        {
            DeviceInfoItems = new ObservableCollection<InfoItemModel>(_deviceInfoItems);
        });
    }

    private void AirtimeRefreshedEventHandler(AirtimeRefreshedModel airtimeRefreshedModel)
    {
        if (airtimeRefreshedModel.DeviceId != Device?.DeviceId)
        {
            return;
        }

        // Matches token balances such as "Call: 12 SMS: 30", with any amount of whitespace (or
        // none) around the numbers. The two digit groups become the call and SMS token values, 12
        // and 30.
        var regex = new Regex("Call:\\s*(\\d+)\\s*SMS:\\s*(\\d+)");
        var match = regex.Match(airtimeRefreshedModel.AirtimeMessage);
        _taskManager.InvokeOnMainThread(() =>
        {
            // A message without token counts is shown as raw text with the single LastUpdated row.
            // A match rebuilds the three-row list and fills both token rows.
            if (match.Success == false)
            {
                AirtimeBalanceMessage = airtimeRefreshedModel.AirtimeMessage;
                NetworkBalanceInfoItems = GetNetworkBalanceInfoItems(false);
            }
            else
            {
                NetworkBalanceInfoItems = GetNetworkBalanceInfoItems();
                var callTokens = match.Groups[1].Value;
                var smsTokens = match.Groups[2].Value;
                NetworkBalanceInfoItems[(int)DeviceNetworkBalanceEnum.CallTokensRemaining].Value = callTokens;
                NetworkBalanceInfoItems[(int)DeviceNetworkBalanceEnum.SmsTokensRemaining].Value = smsTokens;
            }

            // Stamped with local time as day, abbreviated month and 24-hour hour:minute, whichever
            // branch ran.
            NetworkBalanceInfoItems[(int)DeviceNetworkBalanceEnum.LastUpdated].Value =
                DateTime.Now.ToString("d MMM HH:mm");
            IsNetworkBalanceRefreshing = false;
        });
    }

    /// <summary>
    /// Awaits a status request, then checks whatever _deviceStatus holds at that point. Only
    /// DeviceStatusUpdateEventHandler sets it, from a successful reply. With no status or no
    /// number, it shows a long toast and returns false.
    /// </summary>
    private async Task<bool> IsDeviceStatusOkay()
    {
        await _gsmService.RequestDeviceStatus(Device.DeviceId);

        if (_deviceStatus == null || _deviceStatus.Number == null)
        {
            _toastService.Long(LanguageResource.DeviceCurrentlyUnavailable);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Shows the button's spinner, refuses demo devices, checks that a device number is known, then
    /// opens the platform SMS composer with the command text addressed to that number. The finally
    /// block clears the spinner on every path, including the early returns.
    /// </summary>
    private async Task SendSms(string message, SettingButtonEnum settingsButton)
    {
        SmsButtons[(int)settingsButton].IsLoading = true;
        try
        {
            if (Device.IsDemoOperator)
            {
                _toastService.Long(LanguageResource.NotSupportedInDemoMode);
                return;
            }

            var deviceStatusIsOkay = await IsDeviceStatusOkay();
            if (!deviceStatusIsOkay)
            {
                return;
            }

            await Sms.ComposeAsync(new SmsMessage(message, new[] { _deviceStatus.Number }));
        }
        catch (Exception)
        {
            _taskManager.InvokeOnMainThread(() =>
            {
                _alertService.DisplayAlert(LanguageResource.ServiceUnavailable,
                    LanguageResource.ThisFeatureIsNotSupportedOnYourMobileDevice, LanguageResource.Ok, "");
            });
        }
        finally
        {
            SmsButtons[(int)settingsButton].IsLoading = false;
        }
    }

    /// <summary>
    /// These handlers discard the Task returned by SendSms, so a DelegateCommand can call them as
    /// plain actions. The string is the SMS body sent to the device.
    /// </summary>
    private void SmsRebootCommandHandler() => SendSms("REBOOT", SettingButtonEnum.RebootDevice);

    private void SmsFormatCommandHandler() => SendSms("REBOOT.FORMAT", SettingButtonEnum.FormatDevice);

    private void SmsNetworkInfoCommandHandler() => SendSms("NET", SettingButtonEnum.NetworkInfo);

    private void SmsNetworkBalanceCommandHandler() => SendSms("BALANCE", SettingButtonEnum.NetworkBalance);

    private void SmsStatusCommandHandler() => SendSms("STATUS", SettingButtonEnum.DeviceStatus);

    private void SmsIoCommandHandler() => SendSms("IO", SettingButtonEnum.IoStatus);

    /// <summary>
    /// Prompts on the main thread for the recharge code and sends it appended to "RECHARGE.".
    /// </summary>
    private void SmsRechargeCommandHandler() => _taskManager.InvokeOnMainThread(async () =>
    {
        var pinNumber = await _alertService.DisplayAlertWithTextInput(LanguageResource.EnterBalanceRechargeUssd,
            LanguageResource.RechargePinExample, LanguageResource.Ok, LanguageResource.Cancel);
        SendSms("RECHARGE." + pinNumber, SettingButtonEnum.BalanceRecharge);
    });

    /// <summary>
    /// An empty USSD entry cancels. Any other input is sent appended to "RUNUSSD.".
    /// </summary>
    private void SmsUssdCommandHandler() => _taskManager.InvokeOnMainThread(async () =>
    {
        var ussd = await _alertService.DisplayAlertWithTextInput(LanguageResource.EnterUssd,
            LanguageResource.UssdExample, LanguageResource.Ok, LanguageResource.Cancel);
        if (ussd == "")
        {
            return;
        }

        SendSms("RUNUSSD." + ussd, SettingButtonEnum.RunUssd);
    });

    /// <summary>
    /// Button order must match SettingButtonEnum, because SendSms finds the loading button by that
    /// index.
    /// </summary>
    private ObservableCollection<SmsButtonModel> GetSmsButtonModels()
    {
        return new ObservableCollection<SmsButtonModel>
        {
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.RestartAlt,
                CommandName = LanguageResource.RebootDevice,
                Command = new DelegateCommand(SmsRebootCommandHandler),
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.DeleteForever,
                CommandName = LanguageResource.FormatDevice,
                Command = new DelegateCommand(SmsFormatCommandHandler),
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.CellTower,
                CommandName = LanguageResource.NetworkInfo,
                Command = new DelegateCommand(SmsNetworkInfoCommandHandler),
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.AccountBalance,
                CommandName = LanguageResource.NetworkBalance,
                Command = new DelegateCommand(SmsNetworkBalanceCommandHandler),
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.TableRows,
                CommandName = LanguageResource.DeviceStatus,
                Command = new DelegateCommand(SmsStatusCommandHandler),
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.ElectricBolt,
                CommandName = LanguageResource.IoStatus,
                Command = new DelegateCommand(SmsIoCommandHandler),
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Savings,
                CommandName = LanguageResource.BalanceRecharge,
                Command = new DelegateCommand(SmsRechargeCommandHandler),
            },
            new()
            {
                Icon = MauiIcons.Material.Outlined.MaterialOutlinedIcons.Code,
                CommandName = LanguageResource.RunUssd,
                Command = new DelegateCommand(SmsUssdCommandHandler),
            },
        };
    }

    [PrismProperty] private ObservableCollection<SmsButtonModel> _smsButtons;

    /// <summary>
    /// Acts only when navigation brings no parameters, so the first arrival with the device
    /// parameter is left to Initialize. It re-reads the device by Uuid, copies only ImageUri and
    /// Name onto the existing Device object, and reloads the activation list.
    /// </summary>
    public void OnNavigatedTo(INavigationParameters parameters)
    {
        if (parameters.Count() != 0) return;
        
        Task.Run(async () =>
        {
            var device = await _database.GetOperatorByGuidAsync(Device.Uuid);
            await GetDeviceActionsAndStatuses();

            _taskManager.InvokeOnMainThread(async () =>
            {
                Device.ImageUri = device?.ImageUri;
                Device.Name = device?.Name;
            });
        });
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }
}
