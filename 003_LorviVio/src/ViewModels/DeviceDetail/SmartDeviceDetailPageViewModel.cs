/*
 * Backs a device detail page built on Prism: it loads one device's actions, notifications and
 * status, sends activations for that device, and manages an inbox of its notifications. Initialize
 * loads the data on a background task and then applies it on the main thread. OnAppearing
 * subscribes to nine aggregator events, and OnDisappearing unsubscribes the same nine, so status,
 * overlay, discovery, share and notification updates only reach the page while it is visible.
 * ExecuteAction, the refresh command and OperatorDiscoveredEventHandler coordinate through the
 * shared _actionInProgress, _deviceInUse and DeviceConfigurationRefreshing flags, so only one
 * activation or refresh runs at a time.
 */
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Enums.AccessSharing;
using LorviVio.Enums.Activations;
using LorviVio.Enums.Security;
using LorviVio.Events;
using LorviVio.Events.AccessSharing;
using LorviVio.Events.Notifications;
using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Navigation;
using LorviVio.Models.Security;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using LorviVio.Utilities;
using Prism.AppModel;
using Prism.Common;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Syncfusion.Maui.ListView;
using System.Collections.ObjectModel;
using Prism.Ioc;

using BoilerPlate = BoilerplateGenerator;
using System.Linq;

namespace LorviVio.ViewModels.DeviceDetail
{
    partial class SmartDeviceDetailPageViewModel : BindableBase, IInitialize, IPageLifecycleAware, INavigationAware, INavigatedAware
    {
        #region Constructor

        /// <summary>
        /// Only stores the injected services. No data is loaded here; loading starts in Initialize
        /// once navigation parameters are available.
        /// </summary>
        public SmartDeviceDetailPageViewModel(
        
                ITaskManager taskManager,
                IDatabaseService database,
                IActivationService activationService,
                IUserRemoteService userRemoteService,
                ICustomToastService toastService,
                IEventAggregator eventAggregator,
                INavigationService navigationService,
                ILoggerService loggerService,
                IAlertService alertService,
                IAccessSharingService accessSharingService,
                IUserAuthenticationService userAuthenticationService,
                IUserRegistrationService userRegistrationService,
                IHapticFeedback hapticFeedback
                )
        {
            _taskManager = taskManager;
            _database = database;
            _activationService = activationService;
            _userRemoteService = userRemoteService;
            _toastService = toastService;
            _eventAggregator = eventAggregator;
            _navigationService = navigationService;
            _loggerService = loggerService;
            _alertService = alertService;
            _accessSharingService = accessSharingService;
            _userAuthenticationService = userAuthenticationService;
            _userRegistrationService = userRegistrationService;
            _hapticFeedback = hapticFeedback;

        }
        #endregion

        #region Private Fields


        private ITaskManager _taskManager;
        private IDatabaseService _database;
        private IActivationService _activationService;
        private IUserRemoteService _userRemoteService;
        private ICustomToastService _toastService;
        private IEventAggregator _eventAggregator;
        private INavigationService _navigationService;
        private ILoggerService _loggerService;
        private IAlertService _alertService;
        private IAccessSharingService _accessSharingService;
        private IUserAuthenticationService _userAuthenticationService;
        private IUserRegistrationService _userRegistrationService;
        private IHapticFeedback _hapticFeedback;

        private const int ActivationCooldownMs = 350;
        /// <summary>
        /// Set while an activation is being sent. It blocks further activations and configuration
        /// refreshes, and it freezes the in-use detection in OperatorDiscoveredEventHandler.
        /// </summary>
        private bool _actionInProgress = false;
        /// <summary>
        /// Set by OperatorDiscoveredEventHandler when the connection-state mapper returns a
        /// non-empty string. It stops activations with an alert and takes top priority in the
        /// overview status text.
        /// </summary>
        private bool _deviceInUse = false;
        /// <summary>
        /// Stays null until the background load in Initialize finishes, and SettingsChangedEvent
        /// replaces it later. While it is null, ExecuteAction skips the double-tap requirement.
        /// </summary>
        private SettingsModel _settings;
        /// <summary>
        /// Created in Initialize with a one-second period. Until then the null-conditional Stop and
        /// Start calls do nothing.
        /// </summary>
        private TimerWithCancellation _doubleTapTimer;
        private bool _firstTapDetected = false;
        /// <summary>
        /// Trigger id of the first tap of a pending double tap. ResetDoubleTap sets it to -1.
        /// </summary>
        private int _doubleTapPreviousTriggerId;
        /// <summary>
        /// Copied from the authentication configuration in Initialize. It decides whether each
        /// activation must pass user authentication first.
        /// </summary>
        private bool _authenticateOnActionSent = false;
        #endregion

        #region Public Properties

        /// <summary>
        /// Stays true until the main-thread block in Initialize has applied the loaded device data.
        /// </summary>
        [BoilerPlate.PrismProperty]
        private bool _isInitializing = true;

        /// <summary>
        /// Always replaced with a new collection rather than edited in place. Every action's frame
        /// State is changed directly on the items.
        /// </summary>
        [BoilerPlate.PrismProperty]
        private ObservableCollection<ActivationModel> _deviceActions;

        [BoilerPlate.PrismProperty]
        private OperatorModel _device;

        [BoilerPlate.PrismProperty]
        private bool _deviceConfigurationRefreshing = false;

        [BoilerPlate.PrismProperty]
        private int _selectedTabIndex = 0;

        /// <summary>
        /// Cached number of the registered user. It is fetched once, on the first valid
        /// shared-access check, and used to find this user's entry in the share's user list.
        /// </summary>
        private string _registeredNumber = null;

        [BoilerPlate.PrismProperty]
        private OperatorStatusModel _deviceStatus;

        [BoilerPlate.PrismProperty]
        private ObservableCollection<OverlayItemModel> _overlayStatusItems;

        [BoilerPlate.PrismProperty]
        private string _overviewStatusDescription;

        [BoilerPlate.PrismProperty]
        private bool _isSharedDeviceValid = false;

        [BoilerPlate.PrismProperty]
        private SharedAccessModel _sharedAccess;

        [BoilerPlate.PrismProperty]
        private bool _showSharedAccessSummary = false;

        [BoilerPlate.PrismProperty]
        private bool _isShareButtonVisible = false;

        [BoilerPlate.PrismProperty]
        private ActionStatusFrameLayoutEnum _actionStatusFrameLayoutSetting;

        [BoilerPlate.PrismProperty]
        private ControlTemplate _actionStatusFrameLayoutControlTemplate = new();

        /// <summary>
        /// The visible inbox list. It starts with the initial subset from the database and is
        /// swapped for the full list by InboxLoadMoreCommandHandler.
        /// </summary>
        [BoilerPlate.PrismProperty]
        private ObservableCollection<NotificationModel> _notifications = new();

        /// <summary>
        /// Full notification list for the device. Initialize fills it after the visible data is
        /// shown, and new and deleted notifications update it.
        /// </summary>
        private List<NotificationModel> _allNotifications = new();

        [BoilerPlate.PrismProperty]
        private bool _noMessages = true;

        [BoilerPlate.PrismProperty]
        private int _notificationSelectionCount = 0;

        [BoilerPlate.PrismProperty]
        private bool _isSelectionModeActive = false;

        [BoilerPlate.PrismProperty]
        private bool _isAllSelected = false;

        [BoilerPlate.PrismProperty]
        private int _unreadNotificationCount = 0;

        /// <summary>
        /// Ignores any command parameter that is not a SmartDeviceDetailTabEnum value.
        /// </summary>
        [BoilerPlate.PrismCommand]
        private void TabSelectedCommandHandler(object indexObject)
        {
            if (indexObject is not SmartDeviceDetailTabEnum tab)
                return;

            SwitchTab(tab);
        }

        /// <summary>
        /// ReadNotifications runs before the index changes, so it checks the tab being left. For
        /// example, with 3 unread on tab 1, switching to tab 0 marks them read, then sets index 0.
        /// Any open selection mode is also closed when switching tabs.
        /// </summary>
        private void SwitchTab(SmartDeviceDetailTabEnum tab)
        {
            ReadNotifications();
            CloseSelectionSnackbar();
            SelectedTabIndex = (int)tab;
        }

        private void SettingsChangedEventHandler(SettingsModel settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Asks the sharing service for a welcome message whenever a new share is created while the
        /// page is visible.
        /// </summary>
        private async void AccessShareNewCreatedEventHandler()
        {
            await _accessSharingService.GenerateWelcomeMessage();
        }

        /// <summary>
        /// Refreshes shared-access state for a shared device. It returns at once for a null device
        /// or one that is not shared. The share is loaded off the main thread, and the results are
        /// applied on it. Initialize also calls this handler directly for shared devices.
        /// </summary>
        private void AccessShareUpdatedEventHandler()
        {
            if (Device is null || Device?.IsSharedDevice == false)
                return;

            Task.Run(async () =>
            {
                SharedAccessModel sharedAccess = await _database.GetSharedAccessByGuidAsync(Device.SharedAccessGuid);

                _taskManager.InvokeOnMainThread(async () =>
                {
                    // A missing share, or one revoked by either the user or an administrator,
                    // marks the device invalid and shows the summary.
                    if (sharedAccess is null || sharedAccess.AccessRevoked == true || sharedAccess.AccessRevokedByAdministrator == true)
                    {
                        IsSharedDeviceValid = false;
                        ShowSharedAccessSummary = true;
                    }
                    else
                    {
                        IsSharedDeviceValid = true;
                        SharedAccess = sharedAccess;

                        if(_registeredNumber == null)
                        {
                            RegisteredUserModel device = await _userRegistrationService.GetUserAsync();
                            _registeredNumber = device.Number;
                        }

                        // Finds the current user among the share's users by matching the cached
                        // registered number. If no user matches, the share is stored but the
                        // summary flag is left as it was.
                        SharedAccessUserModel user = sharedAccess?.Users.FirstOrDefault(x => x.User.Number == _registeredNumber);

                        if (user is null)
                            return;

                        SharedAccess.AcceptedByMe = user.Accepted;
                        SharedAccess.CurrentTriggerCount = user.CurrentTriggerCount;
                        // The summary is hidden for PermanentRestricted and TimeBased shares and
                        // shown for every other access type.
                        ShowSharedAccessSummary = SharedAccess.Type is not AccessTypeEnum.PermanentRestricted and not AccessTypeEnum.TimeBased;
                    }
                });
            });
        }

        /// <summary>
        /// Handles only timeouts for this device's Uuid. It falls back to the default out-of-range
        /// status and overlay.
        /// </summary>
        private void OperatorRangeTimeoutEventHandler(OperatorRangeTimeoutModel timeoutModel)
        {
            // Nothing to handle here.
            if (_device is null)
                return;

            if (timeoutModel.OperatorGuid != _device.Uuid)
                return;

            SetDefaultStatusAndOverview();
        }

        /// <summary>
        /// Replaces the overlay items only when the parsed overlay belongs to this device.
        /// </summary>
        private void OverlayParsedEventHandler(OverlayModel overlay)
        {
            // Nothing to handle here.
            if (_device is null)
                return;

            if (overlay.OperatorGuid != _device.Uuid)
                return;

            OverlayStatusItems = new ObservableCollection<OverlayItemModel>(overlay.OverlayItems);
        }

        /// <summary>
        /// Stores the parsed status for this device and picks one description by priority: in use,
        /// limits not set, holiday lock, keep open, lost, otherwise empty. For example, a status
        /// with both LimitsNotSet and Lost set shows the limits text.
        /// </summary>
        private void OperatorStatusParsedEventHandler(OperatorStatusModel status)
        {
            // Nothing to handle here.
            if (_device is null)
                return;

            if (status.OperatorGuid != _device.Uuid)
                return;

            DeviceStatus = status;

            if (_deviceInUse)
                OverviewStatusDescription = LanguageResource.DeviceInUse;
            else if (status.LimitsNotSet)
                OverviewStatusDescription = LanguageResource.LimitsNotSet;
            else if (status.HolidayLockEnabled)
                OverviewStatusDescription = LanguageResource.HolidayLockEnabled;
            else if (status.KeepOpenEnabled)
                OverviewStatusDescription = LanguageResource.KeepOpenEnabled;
            else if (status.Lost)
                OverviewStatusDescription = LanguageResource.Lost;
            else
                OverviewStatusDescription = string.Empty;

        }

        /// <summary>
        /// Reloads name, image and actions, for example after ExecuteAction publishes
        /// DevicesUpdatedEvent on a configuration mismatch.
        /// </summary>
        private void DevicesUpdatedEventHandler()
        {
            UpdateDevice();
        }

        /// <summary>
        /// A discovery with the same serial number but a new Uuid makes the page adopt and persist
        /// that Uuid, so the Uuid check that follows, and later events for the device, match it.
        /// </summary>
        private async void OperatorDiscoveredEventHandler(OperatorModel device)
        {
            // Nothing to handle here.
            if (_device is null)
                return;

            if (device.SerialNumber == _device?.SerialNumber && device.Uuid != _device.Uuid)
            {
                _device.Uuid = device.Uuid;
                await _database.UpdateOperatorBySerialAsync(_device);
            }

            if (device.Uuid != _device?.Uuid)
                return;

            // While an activation runs, the in-use flag is left unchanged. The app's own
            // connection therefore does not mark the device as in use.
            if (_actionInProgress)
                return;

            string connectionState = OperatorConnectionStateToStringMapper.ToString(device.Connectable);

            _deviceInUse = connectionState != string.Empty;
        }

        /// <summary>
        /// Single and double tap gestures both go through ExecuteAction, where any double-tap
        /// requirement is enforced across successive taps.
        /// </summary>
        [BoilerPlate.PrismCommand]
        public async void ActionTappedCommandHandler(ItemTappedEventArgs tappedItem)
        {
            if (tappedItem.DataItem is not ActivationModel action)
                return;

            await ExecuteAction(action);
        }

        [BoilerPlate.PrismCommand]
        public async void ActionDoubleTappedCommandHandler(ItemDoubleTappedEventArgs doubleTappedItem)
        {
            if (doubleTappedItem.DataItem is not ActivationModel action)
                return;

            await ExecuteAction(action);
        }

        /// <summary>
        /// Sends one action after a chain of gates: cancel if pending, busy checks, the optional
        /// double tap, a null device, the in-use check and optional authentication. It then maps
        /// the response to a frame state. The finally block runs on every path after the try
        /// starts, including its early returns.
        /// </summary>
        private async Task ExecuteAction(ActivationModel action)
        {
            if (PlatformHardware.IsIos())
                _hapticFeedback.Perform(HapticFeedbackType.LongPress);
            else
                Vibration.Vibrate(TimeSpan.FromMilliseconds(100));

            // Tapping a pending action publishes a cancel request instead of sending. After 2
            // seconds the frame returns to Idle and _actionInProgress is cleared, whether or not
            // the send has returned.
            if (action.State == ActionFrameState.Pending)
            {
                action.State = ActionFrameState.Cancelling;
                _eventAggregator.GetEvent<CancelActionRequestEvent>().Publish();

                _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromSeconds(2), () =>
                {
                    _actionInProgress = false;
                    action.State = ActionFrameState.Idle;
                });

                return;
            }
            else if (_actionInProgress || _deviceConfigurationRefreshing || action.State == ActionFrameState.Cancelling)
            {
                _toastService.Short(LanguageResource.ActionInProgress);
                return;
            }

            SettingsModel settings = _settings;

            // When the setting requires it, the first tap stops here with the frame in
            // WaitingForDoubleTap. Only a second tap on the same trigger within the timer's second
            // continues.
            if (settings != null && settings.AppRequiresDoubleTapActivations && !DoubleTapPassed(action))
                return;

            if (_device is null)
                return;

            if (_deviceInUse)
            {
                await _alertService.DisplayAlert(LanguageResource.AlreadyConnected, LanguageResource.DeviceAlreadyConnected, LanguageResource.Ok, string.Empty);
                return;
            }

            if (_authenticateOnActionSent)
            {
                var result = await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Action);

                if (result.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
                    return;
            }

            try
            {
                // Set before sending so that concurrent taps, refreshes and discovery updates are
                // held off until the finally block.
                _actionInProgress = true;
                action.State = ActionFrameState.Pending;

                // The activation is sent on a thread-pool task and awaited, so the caller waits
                // for the response without running the send on the calling thread.
                ActivationResponseEnum response = await Task.Run(async () =>
                {
                    return await _activationService.SendActivation(_device, action.TriggerId);
                });

                Vibration.Vibrate(TimeSpan.FromMilliseconds(500));

                // An expired share marks the device invalid. After this return, the finally block
                // reverts the Failed frame to Idle 2 seconds later.
                if (response == ActivationResponseEnum.ACCCESS_SHARE_EXPIRED)
                {
                    IsSharedDeviceValid = false;
                    action.State = ActionFrameState.Failed;
                    return;
                }

                // On a configuration mismatch, the remote template is fetched again and a toast
                // reports the result. DevicesUpdatedEvent is then published, and while this page
                // is subscribed that reloads its actions through UpdateDevice.
                if (response == ActivationResponseEnum.ACTIVATION_CONFIGURATION_MISMATCH)
                {
                    CONNECTION_EVENT connectionEvent = await _userRemoteService.AddUserRemoteTemplate(_device);

                    _toastService.Short(connectionEvent == CONNECTION_EVENT.DICTIONARY_SUCCESS
                            ? LanguageResource.ConfigurationUpdated
                            : LanguageResource.ConfigurationNotUpdated);

                    _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
                    action.State = ActionFrameState.Idle;

                    return;
                }

                // If the device reports the user as not authenticated, the app opens
                // NoDevicesFoundPage with DeviceNotRegistered set.
                if (response == ActivationResponseEnum.ACTIVATION_USER_NOT_AUTHENTICATED)
                {
                    NavigationParameters parameters = new()
                    {
                        { "NoDevicesFoundNavigationModel", new NoDevicesFoundNavigationModel
                            {
                                DeviceNotRegistered = true,
                            }
                        }
                    };

                    await _navigationService.NavigateAsync("NoDevicesFoundPage", parameters);
                    action.State = ActionFrameState.Idle;

                    return;
                }

                // Responses not listed here leave the frame in Pending until finally sets it back
                // to Idle.
                if (response == ActivationResponseEnum.ACTIVATION_OK)
                    action.State = ActionFrameState.Success;

                else if (response == ActivationResponseEnum.ACTIVATION_FAILED ||
                         response == ActivationResponseEnum.ACTIVATION_TIMEOUT ||
                         response == ActivationResponseEnum.ACTIVATION_TRIGGER_NOT_EXISTENT ||
                         response == ActivationResponseEnum.ACTIVATION_COUNTER_EXCEEDED ||
                         response == ActivationResponseEnum.ACTIVATION_TIME_BARRED ||
                         response == ActivationResponseEnum.ACTIVATION_SPAM_DETECTOR)
                    action.State = ActionFrameState.Failed;

            }
            catch (Exception ex)
            {
                // Any exception marks the frame Failed and is logged, so nothing escapes this
                // async method to its async void callers.
                action.State = ActionFrameState.Failed;
                _loggerService.LogException(ex.Message, ex);
            }
            finally
            {
                // Releases the busy flag and clears a leftover Pending frame. Two seconds later a
                // Success or Failed frame returns to Idle unless a new send has set it back to
                // Pending. For example, an OK response shows Success for about 2 seconds.
                if (action.State == ActionFrameState.Pending)
                    action.State = ActionFrameState.Idle;
                _actionInProgress = false;

                _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromSeconds(2), () =>
                {
                    if (action.State != ActionFrameState.Pending)
                        action.State = ActionFrameState.Idle;
                });
            }
        }

        /// <summary>
        /// Adds the long-pressed action to favorites. An action already marked Favorite only gets a
        /// toast. Otherwise the user confirms and must pass authentication every time, whatever the
        /// per-activation setting says.
        /// </summary>
        [BoilerPlate.PrismCommand]
        private async void ActionHoldCommandHandler(ItemLongPressEventArgs longPressedItem)
        {
            ActivationModel action = longPressedItem.DataItem as ActivationModel;

            if (action != null && action.Favorite)
            {
                _toastService.Short(LanguageResource.AlreadyAdded);
                return;
            }

            bool shouldAdd = await _alertService.DisplayAlert(LanguageResource.Favorites, LanguageResource.AddToFavorites, LanguageResource.Yes, LanguageResource.Cancel);

            if (shouldAdd == false)
                return;

            var result = await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Action);

            if (result.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
                return;

            if (action != null)
                await _activationService.AddFavorites(new List<ActivationModel> { action });

            _toastService.Short(LanguageResource.AddedToFavorites);
        }

        /// <summary>
        /// Fetches the device's remote template again and reloads the page on success. It does
        /// nothing while a refresh or an activation is already running.
        /// </summary>
        [BoilerPlate.PrismTapLockCommand]
        public async Task RefreshDeviceConfigurationCommandHandler()
        {
            if (_deviceConfigurationRefreshing || _actionInProgress)
                return;

            if (_device is null)
                return;

            DeviceConfigurationRefreshing = true;

            try
            {
                // Demo devices skip the remote call and report success. The finally block still
                // runs on this return and schedules its own one-second reset alongside the
                // three-second one.
                if (_device.IsDemoOperator)
                {
                    _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromSeconds(3), () =>
                    {
                        DeviceConfigurationRefreshing = false;
                    });
                    _toastService.Long(LanguageResource.UpdateConfigurationPass);
                    return;
                }

                CONNECTION_EVENT updated = await _userRemoteService.AddUserRemoteTemplate(_device);

                _toastService.Long(updated == CONNECTION_EVENT.DICTIONARY_SUCCESS
                        ? LanguageResource.UpdateConfigurationPass
                        : LanguageResource.UpdateConfigurationFail);

                if (updated == CONNECTION_EVENT.DICTIONARY_SUCCESS)
                    UpdateDevice();

            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex.Message, ex);
            }
            finally
            {
                // The refreshing flag is cleared one second later rather than at once, so the
                // refresh state stays visible briefly and ExecuteAction keeps rejecting actions
                // until then.
                _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromSeconds(1), () =>
                {
                    DeviceConfigurationRefreshing = false;
                });
            }
        }

        /// <summary>
        /// Opens the device settings page, passing only the device Uuid as its parameter.
        /// </summary>
        [BoilerPlate.PrismCommand]
        public void DeviceSettingsTappedCommandHandler()
        {
            if (_device is null)
                return;

            NavigationParameters parameters = new()
            {
                { "DeviceSettingsPageNavigationModel", _device.Uuid }
            };

            _taskManager.InvokeOnMainThread(() =>
            {
                _navigationService.NavigateAsync("DeviceSettingsPage", parameters);
            });
        }

        /// <summary>
        /// Starts access sharing. It needs internet access, sharing permission for this device and
        /// a successful authentication with the Always request type. It then opens the action
        /// selection page in PassOnSelection mode, which targets AddEditSharedAccessPage.
        /// </summary>
        [BoilerPlate.PrismCommand]
        public async void ShareTappedCommandHandler()
        {
            if (_device is null)
                return;

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await _alertService.DisplayAlert(LanguageResource.VisitorAccessSharingTitle, LanguageResource.InternetAccessRequired, LanguageResource.Ok, string.Empty);
                return;
            }

            bool hasPermission = await _accessSharingService.CheckPermissionToShareAccess(_device);

            if (!hasPermission)
                return;

            var result = await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.Always);

            if (result.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
                return;

            NavigationParameters parameters = new()
            {
                { "ActionStatusSelectionPageNavigationModel", new ActionStatusSelectionNavigationModel
                    {
                        DeviceGuid = _device.Uuid,
                        PageMode = ActionStatusSelectionPageModeEnum.PassOnSelection,
                        PassOnSelectionTargetUri = "AddEditSharedAccessPage"
                    }
                }
            };

            _taskManager.InvokeOnMainThread(async () =>
            {
                await _navigationService.NavigateAsync("ActionStatusSelectionPage", parameters);
            });
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Sets the overlay and status to the defaults for the device's product code. The
        /// description is empty for demo devices and the not-in-range text otherwise.
        /// </summary>
        private void SetDefaultStatusAndOverview()
        {
            if (_device is null)
                return;

            OverlayStatusItems = new ObservableCollection<OverlayItemModel>(NotificationFlagService.GetDefaultOverlayItems(_device.ProductCode, _device.IsDemoOperator));
            OverviewStatusDescription = _device.IsDemoOperator ? string.Empty : LanguageResource.DeviceNotInRange;
            DeviceStatus = NotificationFlagService.GetDefaultStatus(_device.ProductCode, _device.IsDemoOperator);
        }

        /// <summary>
        /// Reloads the device and its actions from storage. Only ImageUri and Name are copied onto
        /// the existing Device instance, so bindings to that object stay attached, while the
        /// actions list is replaced.
        /// </summary>
        private void UpdateDevice()
        {
            if (_device is null)
                return;

            Task.Run(async () =>
            {
                OperatorModel device = await _database.GetOperatorByGuidAsync(Device.Uuid);
                List<ActivationModel> deviceActions = await _activationService.GetActivations(device.Uuid);

                _taskManager.InvokeOnMainThread(() =>
                {
                    Device.ImageUri = device?.ImageUri;
                    Device.Name = device?.Name;
                    DeviceActions = new ObservableCollection<ActivationModel>(deviceActions);
                });
            });
        }

        /// <summary>
        /// Decides whether this tap completes a double tap. Example: a tap on trigger 5 with no
        /// pending tap resets every frame to Idle, records 5, restarts the one-second timer, marks
        /// the frame waiting and returns false. Another tap on 5 before the timer fires resets and
        /// returns true. A tap on 7 instead starts a new first tap for 7.
        /// </summary>
        private bool DoubleTapPassed(ActivationModel action)
        {
            int triggerId = action.TriggerId;

            if (!_firstTapDetected || triggerId != _doubleTapPreviousTriggerId)
            {
                if (_deviceActions != null)
                {
                    foreach (var a in _deviceActions)
                    {
                        if (a.State != ActionFrameState.Idle)
                            a.State = ActionFrameState.Idle;
                    }
                }

                _doubleTapPreviousTriggerId = triggerId;
                _firstTapDetected = true;

                _doubleTapTimer?.Stop();
                _doubleTapTimer?.Start();

                action.State = ActionFrameState.WaitingForDoubleTap;

                return false;
            }

            ResetDoubleTap();

            return true;
        }

        /// <summary>
        /// Runs when no second tap arrives within a second. It returns the waiting frame to Idle,
        /// clears the pending tap and shows a toast hint to double tap.
        /// </summary>
        private void DoubleTapTimerCallback()
        {
            var previousAction = _deviceActions?.FirstOrDefault(x => x.TriggerId == _doubleTapPreviousTriggerId);

            if (previousAction != null)
                previousAction.State = ActionFrameState.Idle;

            ResetDoubleTap();

            _toastService.Short(LanguageResource.DoubleTapToSendAction);
        }

        /// <summary>
        /// Stops the timer and clears the pending tap. The -1 value means no trigger is recorded.
        /// </summary>
        private void ResetDoubleTap()
        {
            _doubleTapTimer?.Stop();
            _firstTapDetected = false;
            _doubleTapPreviousTriggerId = -1;
        }

        /// <summary>
        /// Replaces the visible list with the full one. For example, 20 shown of 50 becomes 50
        /// shown, while 50 of 50 does nothing.
        /// </summary>
        [BoilerPlate.PrismCommand]
        private void InboxLoadMoreCommandHandler()
        {
            if (_notifications.Count == _allNotifications.Count)
                return;

            Notifications = new(_allNotifications);
        }

        /// <summary>
        /// Enters selection mode, loading the full list first so selection counts compare against
        /// every notification. The visible collection is rebuilt from the full list, so the pressed
        /// item is found again by Timestamp and OperatorGuid rather than by reference.
        /// </summary>
        [BoilerPlate.PrismCommand]
        private void NotificationLongPressCommandHandler(ItemLongPressEventArgs longPressedItem)
        {
            object originalNotification = longPressedItem.DataItem;

            if (originalNotification is not NotificationModel notification)
                return;

            InboxLoadMoreCommandHandler();
            IsSelectionModeActive = true;

            NotificationModel itemToSelect = Notifications
                .Where(x => x.Timestamp == notification.Timestamp && x.OperatorGuid == notification.OperatorGuid)
                .FirstOrDefault();

            if (itemToSelect is null)
                return;

            SelectNotification(itemToSelect);
        }

        /// <summary>
        /// Taps only toggle selection while selection mode is active. Otherwise they do nothing.
        /// </summary>
        [BoilerPlate.PrismCommand]
        private void NotificationTappedCommandHandler(ItemTappedEventArgs itemTapped)
        {
            if (itemTapped.DataItem is not NotificationModel notification)
                return;

            if (!IsSelectionModeActive)
                return;

            SelectNotification(notification);
        }


        /// <summary>
        /// Toggles one item and adjusts the count. IsAllSelected holds when the count equals the
        /// visible count. For example, with 3 visible, selecting the third sets it true.
        /// </summary>
        private void SelectNotification(NotificationModel notification)
        {
            notification.IsSelected = !notification.IsSelected;

            if (notification.IsSelected)
            {
                NotificationSelectionCount += 1;
                IsAllSelected = NotificationSelectionCount == _notifications.Count;
            }
            else
            {
                NotificationSelectionCount -= 1;
                IsAllSelected = NotificationSelectionCount == _notifications.Count;
            }
        }

        /// <summary>
        /// Toggles select-all for every visible item. The collection is rebuilt so the list redraws
        /// the changed IsSelected values.
        /// </summary>
        [BoilerPlate.PrismCommand]
        private void SelectAllNotificationsCommandHandler()
        {
            IsAllSelected = !IsAllSelected;
            NotificationSelectionCount = IsAllSelected ? _notifications.Count : 0;
            Notifications = new(_notifications.Select(notification =>
            {
                notification.IsSelected = IsAllSelected;
                return notification;
            }).ToList());
        }

        /// <summary>
        /// Keeps only unselected items in both the visible and the full lists. It deletes the
        /// selected ones from the database in the background and then publishes
        /// NotificationsChangedEvent, so other views can recount.
        /// </summary>
        [BoilerPlate.PrismCommand]
        private void DeleteNotificationsCommandHandler()
        {
            List<NotificationModel> notificationsToRemove = _notifications.Where(x => x.IsSelected).ToList();
            List<NotificationModel> updatedNotifications = _notifications.Where(x => !x.IsSelected).ToList();
            _allNotifications = updatedNotifications;

            _taskManager.InvokeOnMainThread(() =>
            {
                Notifications = new ObservableCollection<NotificationModel>(_allNotifications);
            });

            Task.Run(async () =>
            {
                await _database.DeleteNotificationsAsync(notificationsToRemove.ToList());
                _eventAggregator.GetEvent<NotificationsChangedEvent>().Publish();
            });

            CloseSelectionSnackbar();
        }

        [BoilerPlate.PrismCommand]
        private void CloseSelectionSnackbarCommandHandler()
        {
            CloseSelectionSnackbar();
        }

        /// <summary>
        /// Does nothing outside selection mode. Otherwise it clears every selection flag and count
        /// on the main thread and sets NoMessages when the list is empty, as after deleting
        /// everything.
        /// </summary>
        private void CloseSelectionSnackbar()
        {
            if (!IsSelectionModeActive)
                return;

            _taskManager.InvokeOnMainThread(() =>
            {
                IsSelectionModeActive = false;
                IsAllSelected = false;
                NotificationSelectionCount = 0;

                Notifications = new(_notifications.Select(notification =>
                {
                    notification.IsSelected = false;
                    return notification;
                }).ToList());

                if (Notifications.Count == 0)
                    NoMessages = true;
            });
        }

        /// <summary>
        /// Accepts only notifications for this device, and skips one already listed with the same
        /// Timestamp and OperatorGuid.
        /// </summary>
        private void NotificationGeneratedEventHandler(NotificationModel notification)
        {
            // Nothing to handle here.
            if (notification.OperatorGuid != Device?.Uuid)
                return;

            // Skip recently refreshed notifications.
            if (Notifications.Where(x => x.Timestamp == notification.Timestamp && x.OperatorGuid == notification.OperatorGuid).FirstOrDefault() is not null)
                return;

            // New notifications go to the top of both the visible and full lists and count as
            // unread.
            _taskManager.InvokeOnMainThread(() =>
            {
                Notifications.Insert(0, notification);
                _allNotifications.Insert(0, notification);
                UnreadNotificationCount++;
                NoMessages = false;
            });
        }

        /// <summary>
        /// Runs only while tab index 1 is selected, there are unread items and a device is loaded.
        /// It marks the device's notifications read in storage, publishes the change, then marks
        /// the loaded items read and resets the count.
        /// </summary>
        private void ReadNotifications()
        {
            if (SelectedTabIndex != 1 || UnreadNotificationCount == 0 || Device is null)
                return;

            Task.Run(async () =>
            {
                await _database.ReadNotificationsByDeviceGuidAsync(Device.Uuid);
                _eventAggregator.GetEvent<NotificationsChangedEvent>().Publish();

                _taskManager.InvokeOnMainThread(() =>
                {
                    Notifications = new(_notifications.ToList().Select(notification =>
                    {
                        notification.Read = true;
                        return notification;
                    }));

                    UnreadNotificationCount = 0;
                });
            });
        }
        #endregion

        #region Interfaces Implementation

        /// <summary>
        /// Waits 150 ms on the main thread, then reads the device from "DeviceDetailPageDevice".
        /// Without that key, or with a null value, nothing loads. The data is fetched on a
        /// background task and applied on the main thread. The full notification list and the
        /// layout template load after the first screen is shown.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(150), () =>
            {
                if (parameters.ContainsKey("DeviceDetailPageDevice"))
                {
                    OperatorModel device =  parameters.GetValue<OperatorModel>("DeviceDetailPageDevice");

                    if (device is null)
                        return;

                    // Time critical container resolutions offloaded to background thread.
                    _ = Task.Run(async () =>
                    {
                        List<ActivationModel> actions = await _activationService.GetActivations(device.Uuid);
                        List<NotificationModel> initialNotifications = await _database.GetInitialNotificationsByDeviceGuidAsync(device.Uuid);
                        int unreadNotificationCount = await _database.GetUnreadNotificationCountByDeviceGuidAsync(device.Uuid);
                        UserAuthenticationModel authenticationResult = await _userAuthenticationService.GetAuthenticationConfiguration();

                        _authenticateOnActionSent = authenticationResult.RequestAuthOnActivationSent.GetValueOrDefault();

                        // Created on every initialization with a one-second interval.
                        // DoubleTapTimerCallback fires when a second tap does not arrive in time.
                        _doubleTapTimer = new TimerWithCancellation(TimeSpan.FromSeconds(1), DoubleTapTimerCallback, false);

                        SettingsModel settings = await _database.GetSettingsAsync();
                        _settings = settings;

                        _taskManager.InvokeOnMainThread(() =>
                        {
                            Device = device;
                            SetDefaultStatusAndOverview();
                            DeviceActions = new ObservableCollection<ActivationModel>(actions);
                            Notifications = new ObservableCollection<NotificationModel>(initialNotifications);
                            NoMessages = initialNotifications.Any() ? false : true;
                            UnreadNotificationCount = unreadNotificationCount;
                            // The share button is shown only for devices that are not themselves
                            // shared to this user.
                            IsShareButtonVisible = device.IsSharedDevice == false;
                            IsInitializing = false;

                            // Shared devices check their share validity right away instead of
                            // waiting for the next AccessShareUpdatedEvent.
                            if (device.IsSharedDevice)
                                AccessShareUpdatedEventHandler();
                        });

                        List<NotificationModel> allNotifications = await _database.GetNotificationsByDeviceGuidAsync(device.Uuid);
                        _allNotifications = allNotifications;

                        ActionStatusFrameLayoutSetting = _settings.SelectedActionStatusFrameLayout;
                        // A Compact setting selects the compact template from the application
                        // resources. Any other value selects the comfortable one.
                        ActionStatusFrameLayoutControlTemplate = ActionStatusFrameLayoutSetting == ActionStatusFrameLayoutEnum.Compact
                            ? (ControlTemplate)Microsoft.Maui.Controls.Application.Current.Resources["ActionStatusFrameCompactLayout"]
                            : (ControlTemplate)Microsoft.Maui.Controls.Application.Current.Resources["ActionStatusFrameComfortableLayout"];
                    });
                }
            });
        }


        /// <summary>
        /// Subscribes the page's nine event handlers each time it appears. OnDisappearing removes
        /// the same nine, so events that arrive while the page is hidden are not handled.
        /// </summary>
        public void OnAppearing()
        {
            _eventAggregator.GetEvent<DevicesUpdatedEvent>().Subscribe(DevicesUpdatedEventHandler);
            _eventAggregator.GetEvent<OperatorStatusParsedEvent>().Subscribe(OperatorStatusParsedEventHandler);
            _eventAggregator.GetEvent<OverlayParsedEvent>().Subscribe(OverlayParsedEventHandler);
            _eventAggregator.GetEvent<NotificationGeneratedEvent>().Subscribe(NotificationGeneratedEventHandler);
            _eventAggregator.GetEvent<OperatorDiscoveredEvent>().Subscribe(OperatorDiscoveredEventHandler);
            _eventAggregator.GetEvent<OperatorRangeTimeoutEvent>().Subscribe(OperatorRangeTimeoutEventHandler);
            _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Subscribe(AccessShareUpdatedEventHandler);
            _eventAggregator.GetEvent<AccessShareNewCreatedEvent>().Subscribe(AccessShareNewCreatedEventHandler);
            _eventAggregator.GetEvent<SettingsChangedEvent>().Subscribe(SettingsChangedEventHandler);

        }

        public void OnDisappearing()
        {
            _eventAggregator.GetEvent<DevicesUpdatedEvent>().Unsubscribe(DevicesUpdatedEventHandler);
            _eventAggregator.GetEvent<OperatorStatusParsedEvent>().Unsubscribe(OperatorStatusParsedEventHandler);
            _eventAggregator.GetEvent<OverlayParsedEvent>().Unsubscribe(OverlayParsedEventHandler);
            _eventAggregator.GetEvent<NotificationGeneratedEvent>().Unsubscribe(NotificationGeneratedEventHandler);
            _eventAggregator.GetEvent<OperatorDiscoveredEvent>().Unsubscribe(OperatorDiscoveredEventHandler);
            _eventAggregator.GetEvent<OperatorRangeTimeoutEvent>().Unsubscribe(OperatorRangeTimeoutEventHandler);
            _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Unsubscribe(AccessShareUpdatedEventHandler);
            _eventAggregator.GetEvent<AccessShareNewCreatedEvent>().Unsubscribe(AccessShareNewCreatedEventHandler);
            _eventAggregator.GetEvent<SettingsChangedEvent>().Unsubscribe(SettingsChangedEventHandler);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        /// <summary>
        /// Navigating here with any parameters is left to Initialize. Navigation with no parameters
        /// reloads the name, image and actions for the current Device.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.Any())
                return;

            Task.Run(async () =>
            {
                OperatorModel device = await _database.GetOperatorByGuidAsync(Device.Uuid);
                List<ActivationModel> deviceActions = await _activationService.GetActivations(device.Uuid);

                _taskManager.InvokeOnMainThread(() =>
                {
                    Device.ImageUri = device?.ImageUri;
                    Device.Name = device?.Name;
                    DeviceActions = new ObservableCollection<ActivationModel>(deviceActions);
                });
            });
        }
        #endregion
    }
}
