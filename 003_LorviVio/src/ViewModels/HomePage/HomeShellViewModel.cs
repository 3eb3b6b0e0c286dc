/*
 * Backs the home shell page. Initialize runs startup work. It asks for app-startup authentication,
 * records user keys in the logger and starts one or two one-shot timers. It also loads settings in
 * the background to pick and load the default tab, fetches the unread notification count and
 * checks whether to scan for operators. It subscribes to five aggregator events, and
 * RootChangedEventHandler undoes all five and removes the four tab regions. Tab state uses three
 * values: SelectedTabIndex is the highlighted tab and may be More, ViewedTabIndex is the tab whose
 * content shows, and _previousTabIndex tells ReadNotifications which tab is being left. Bound
 * properties are mostly written through _taskManager.InvokeOnMainThread because the loading runs
 * on background tasks.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Prism.AppModel;
using Prism.Events;
using Prism.Navigation;
using Prism.Navigation.Regions;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Events;
using LorviVio.Events.AccessSharing;
using LorviVio.Events.Notifications;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using LorviVio.Enums.Security;

namespace LorviVio.ViewModels.HomePage
{
    internal partial class HomeShellViewModel : 
        BindableBase,
        IInitialize,
        IPageLifecycleAware
    {
        #region Member Variables
        private readonly IUserRegistrationService _userRegistrationService;
        private readonly IRegionManager _regionManager;
        private readonly ITaskManager _taskManager;
        private readonly INavigationService _navigationService;
        private readonly ITransferService _transferService;
        private readonly IDatabaseService _databaseService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IBackupService _backupService;
        private readonly IUserAuthenticationService _userAuthenticationService;
        private readonly IAccessSharingService _accessSharingService;
        private readonly IAlertService _alertService;
        private readonly ILoggerService _loggerService;
        private readonly IGsmService _gsmService;
        private readonly IBluetoothConnectionService _bluetoothConnectionService;
        /// <summary>
        /// Starts true in the constructor and becomes false on the main thread once the settings
        /// are loaded and the default tab has been chosen.
        /// </summary>
        [BoilerplateGenerator.PrismProperty]
        private bool _isInitializing;
        [BoilerplateGenerator.PrismProperty]
        private int _selectedTabIndex;
        [BoilerplateGenerator.PrismProperty]
        private int _viewedTabIndex;
        [BoilerplateGenerator.PrismProperty]
        private int _unreadNotificationCount;
        [BoilerplateGenerator.PrismProperty]
        private bool _isNewShareAvailableBadgeVisible;
        [BoilerplateGenerator.PrismProperty]
        private bool _noConnectionVisible;
        /// <summary>
        /// Fires once, 1500 ms after Initialize, and runs PostStartupTimerHandler.
        /// </summary>
        private TimerWithCancellation _postStartupTimer;
        /// <summary>
        /// Created only when Initialize finds the OneSignal id missing or this is a first launch of
        /// the build or version. Otherwise it stays null.
        /// </summary>
        private TimerWithCancellation _postOneSignalStartupTimer;
        /// <summary>
        /// Written by the background task in Initialize. Its DefaultHomeView selects the first tab.
        /// </summary>
        private SettingsModel _settings;
        [BoilerplateGenerator.PrismProperty]
        private bool _isMoreSnackbarOpen;
        [BoilerplateGenerator.PrismProperty]
        private bool _isMoreSnackbarOverlayOpen;
        /// <summary>
        /// The tab from the last SwitchTab call. ReadNotifications reads it before SwitchTab
        /// overwrites it, so it names the tab being left.
        /// </summary>
        private int _previousTabIndex;
        #endregion
        
        #region Constructors
		public HomeShellViewModel(
            IUserRegistrationService userRegistrationService,
            IRegionManager regionManager,
            ITaskManager taskManager,
            INavigationService navigationService,
            ITransferService transferService,
            IDatabaseService databaseService,
            IEventAggregator eventAggregator,
            IBackupService backupService,
            IUserAuthenticationService userAuthenticationService,
            IAccessSharingService accessSharingService,
            IAlertService alertService,
            ILoggerService loggerService,
            IGsmService gsmService,
            IBluetoothConnectionService bluetoothConnectionService)
		{
            _userRegistrationService = userRegistrationService;
            _regionManager = regionManager;
            _taskManager = taskManager;
            _navigationService = navigationService;
            _transferService = transferService;
            _databaseService = databaseService;
            _eventAggregator = eventAggregator;
            _backupService = backupService;
            _userAuthenticationService = userAuthenticationService;
            _accessSharingService = accessSharingService;
            _alertService = alertService;
            _loggerService = loggerService;
            _gsmService = gsmService;
            _bluetoothConnectionService = bluetoothConnectionService;
            // Set on the field so the shell starts in its initializing state before any settings
            // are read.
            _isInitializing = true;
		}
        #endregion

        #region Overrides

        #region IInitialize override
        public void Initialize(INavigationParameters parameters)
		{
	        // Authentication runs on the main thread and is not awaited, so the rest of Initialize
	        // goes on at once.
	        _taskManager.InvokeOnMainThread(async () =>
            {
                await _userAuthenticationService.AuthenticateUser(
                    AuthenticationRequestTypeEnum.AppStartup);
            });
            
            Task.Run(async () =>
            {
                RegisteredUserModel user = await _userRegistrationService.GetUserAsync();
                SettingsModel settings = await _databaseService.GetSettingsAsync();
                _loggerService.UpdateUserSpecificKeys(user, settings);
            });

            // OneSignal setup and the server configuration request run only when there is no
            // usable player id (empty or "Unavailable") or on the first launch of this build or
            // version. The 2 s delay keeps them off the startup path.
            if (OneSignalHelper.AppOneSignalPlayerId == string.Empty ||
                OneSignalHelper.AppOneSignalPlayerId == "Unavailable" ||
                VersionTracking.IsFirstLaunchForCurrentBuild ||
                VersionTracking.IsFirstLaunchForCurrentVersion)
            {
                _postOneSignalStartupTimer = new TimerWithCancellation(
	                TimeSpan.FromSeconds(2),
	                PostOneSignalStartupTimerHandler,
	                false);
                _postOneSignalStartupTimer.Start();
            }

            _postStartupTimer = new TimerWithCancellation(
	            TimeSpan.FromMilliseconds(1500),
	            PostStartupTimerHandler,
	            false);
            _postStartupTimer.Start();
            
            // Settings must load before the default tab is known. The tab is chosen and
            // IsInitializing cleared on the main thread, then the unread count is read and passed
            // to the main thread. ScanForOperators is started last, and its task is not awaited.
            Task.Run(async () =>
            {
                _settings = await _databaseService.GetSettingsAsync();
                _taskManager.InvokeOnMainThread(() =>
                {
                    // _settings is set just above, within the same task, so it is always loaded
                    // here.
                    NavigateToDefaultTab(_settings.DefaultHomeView);
                    IsInitializing = false;
                });

                int unreadNotificationCount = await _databaseService.GetUnreadNotificationCountAsync();
                _taskManager.InvokeOnMainThread(() =>
                {
                    UnreadNotificationCount = unreadNotificationCount;
                });

                ScanForOperators();
            });

            // Each subscription is removed again in RootChangedEventHandler, which needs the same
            // method groups to match.
            _eventAggregator.GetEvent<NotificationGeneratedEvent>().Subscribe(
                NotificationGeneratedEventHandler);
            _eventAggregator.GetEvent<AccessShareAcceptedEvent>().Subscribe(
                AccessShareAcceptedEventHandler);
            _eventAggregator.GetEvent<RootChangedEvent>().Subscribe(
                RootChangedEventHandler);
            _eventAggregator.GetEvent<NoConnectionEvent>().Subscribe(
                NoConnectionEventHandler);
            _eventAggregator.GetEvent<ReRenderHomeEvent>().Subscribe(
                ReRenderHomeEventHandler);
        }
		#endregion
        
        #endregion

        #region Event Handlers
        /// <summary>
        /// Rebuilds all four tab regions. Each is first sent to LoadingTab, which replaces the
        /// current view. LoadTabs then loads the real tabs again, with the default tab from freshly
        /// read settings first. The selected tab does not change.
        /// </summary>
        private void ReRenderHomeEventHandler()
        {
            _taskManager.InvokeOnMainThread(async () =>
            {
                // Re-render
                SettingsModel settings = await _databaseService.GetSettingsAsync();
                _regionManager.RequestNavigate(
                    "FavoritesTabRegion",
                    "LoadingTab",
                    RegionNavigationCallback);
                _regionManager.RequestNavigate(
                    "DevicesTabRegion",
                    "LoadingTab",
                    RegionNavigationCallback);
                _regionManager.RequestNavigate(
                    "InboxTabRegion",
                    "LoadingTab",
                    RegionNavigationCallback);
                _regionManager.RequestNavigate(
                    "SupportTabRegion",
                    "LoadingTab",
                    RegionNavigationCallback);
                
                LoadTabs((HomeTabEnum)settings.DefaultHomeView);
            });
        }

        /// <summary>
        /// The casts convert by underlying number, so DefaultHomeViewEnum and HomeTabEnum values
        /// must line up for the default view to pick the right tab.
        /// </summary>
        private void NavigateToDefaultTab(DefaultHomeViewEnum defaultHomeView)
        {
            SwitchTab((HomeTabEnum)defaultHomeView);
            LoadTabs((HomeTabEnum)defaultHomeView);
        }

        /// <summary>
        /// Staggers region loading on the main thread so the four tabs are not all built at once.
        /// </summary>
        private void LoadTabs(HomeTabEnum defaultHomeView)
        {
            // Load Tabs in order: Default first, then from left to right
            var sortedTabs = new Dictionary<HomeTabEnum, (string region, string name)>
            {
                { HomeTabEnum.Favorites, ("FavoritesTabRegion", "FavoritesTab") },
                { HomeTabEnum.Home, ("DevicesTabRegion", "DevicesTab") },
                { HomeTabEnum.Inbox, ("InboxTabRegion", "InboxTab") },
                { HomeTabEnum.Support, ("SupportTabRegion", "SupportTab") },
            }
                .OrderByDescending(kv => kv.Key == defaultHomeView)
                .ToList();

            // Worked example with Inbox as the default, if the dictionary enumerates in the listed
            // order: Inbox loads at 0 ms, Favorites at 200, Home's DevicesTab at 400 and Support
            // at 600.
            var delay = TimeSpan.FromMilliseconds(0);

            foreach (var tabAndRegion in sortedTabs)
            {
                // The delay value is passed at call time. tabAndRegion is a new variable each
                // iteration, so each delayed callback keeps its own tab.
                _taskManager.InvokeOnMainThreadAfterDelay(delay, () =>
                {
                    _regionManager.RequestNavigate(
                        tabAndRegion.Value.region,
                        tabAndRegion.Value.name,
                        RegionNavigationCallback);
                });
                    
                // Any default value that is not a key in the map, such as More, leaves the order
                // unchanged, and the four tabs still load 200 ms apart.
                delay += TimeSpan.FromMilliseconds(200);
            }
        }

        /// <summary>
        /// Does nothing when no smart devices are stored. When Bluetooth is off, it asks to switch
        /// it on and returns without scanning in that run. Scanning starts only on Android.
        /// </summary>
        private async Task ScanForOperators()
        {
            if (await _databaseService.GetSmartDeviceCountAsync() == 0)
            {
                return;
            }
            
            if (!await _bluetoothConnectionService.IsBluetoothEnabled())
            {
                _bluetoothConnectionService.SwitchOnBluetooth();
                return;
            }

            if (PlatformHardware.IsAndroid())
            {
                _transferService.StartScanningForOperators();
            }
        }

        private void PostOneSignalStartupTimerHandler()
        {
            OneSignalHelper.InitializeOneSignalId();
            // The -1 is passed as it stands to the server configuration request.
            _gsmService.RequestConfigurationsFromServer(-1);
        }

        /// <summary>
        /// Unsubscribes every handler added in Initialize, including itself, so one
        /// RootChangedEvent is handled once. The four tab region names are then removed from the
        /// region manager's collection.
        /// </summary>
        private void RootChangedEventHandler()
        {
            _eventAggregator.GetEvent<NotificationGeneratedEvent>().Unsubscribe(
                NotificationGeneratedEventHandler);
            _eventAggregator.GetEvent<AccessShareAcceptedEvent>().Unsubscribe(
                AccessShareAcceptedEventHandler);
            _eventAggregator.GetEvent<RootChangedEvent>().Unsubscribe(
                RootChangedEventHandler);
            _eventAggregator.GetEvent<NoConnectionEvent>().Unsubscribe(
                NoConnectionEventHandler);
            _eventAggregator.GetEvent<ReRenderHomeEvent>().Unsubscribe(
                ReRenderHomeEventHandler);
                
            _regionManager.Regions.Remove("FavoritesTabRegion");
            _regionManager.Regions.Remove("DevicesTabRegion");
            _regionManager.Regions.Remove("InboxTabRegion");
            _regionManager.Regions.Remove("SupportTabRegion");
        }

        /// <summary>
        /// Runs once, 1500 ms after startup. The online backup check starts first. The remaining
        /// steps run in order on a background task, and each preference flag lets a step be skipped
        /// on later launches.
        /// </summary>
        private void PostStartupTimerHandler()
        {
            _backupService.CheckForNewerOnlineBackup();
            
            Task.Run(async () =>
            {
                // Short-circuit order means the mute status is fetched only while the flag is
                // unset. The flag is set only when that call returns true, so a false result means
                // a retry on the next launch.
                if (!Preferences.Get("NotificationBlockedStateConfirmed", false) &&
                    await _gsmService.GetAndUpdateDeviceMuteStatus())
                {
                    Preferences.Set("NotificationBlockedStateConfirmed", true);
                }
                
                // The API user is re-sent only while this flag is unset and the device has
                // internet access. The stored registered user's fields are passed as they are.
                if (!Preferences.Get("ApiUserUpdatedWithDeviceInfo", false) &&
                    Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    RegisteredUserModel user = await _userRegistrationService.GetUserAsync();
                    await _userRegistrationService.AddOrUpdateApiUserAsync(
                        user.Number, 
                        user.CountryCode, 
                        user.Name, 
                        user.Email, 
                        user.MarketingConsent,
                        user.TechnicalBulletinConsent);
                }
                
                if (!await _accessSharingService.HasUnacceptedAccessSharesAsync())
                {
                    return;
                }

                // The alert must run on the main thread. The new-share badge is shown whatever the
                // user answers. Navigating to AccessSharingPage needs both an OK answer and a
                // successful authentication.
                _taskManager.InvokeOnMainThread(async () =>
                {
                    bool goToAccessSharingPage = await _alertService.DisplayAlert(
                        LanguageResource.AccessSharingTitle,
                        LanguageResource.AccessShareGranted,
                        LanguageResource.Ok,
                        LanguageResource.Cancel);

                    IsNewShareAvailableBadgeVisible = true;

                    if (!goToAccessSharingPage)
                    {
                        return;
                    }
                    
                    var authenticationResult = await _userAuthenticationService.AuthenticateUser(
                        AuthenticationRequestTypeEnum.Always);
                    
                    if (authenticationResult.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
                    {
                        return;
                    }
                    
                    await _navigationService.NavigateAsync("AccessSharingPage");
                });
            });
        }

        private void NoConnectionEventHandler(bool noConnection)
        {
            NoConnectionVisible = noConnection;
        }
        #endregion

        #region Inherited Events
        public void OnAppearing()
		{
		}

        public void OnDisappearing()
		{
		}
        #endregion

        /// <summary>
        /// Passed to every RequestNavigate call. The navigation result is not examined.
        /// </summary>
        private void RegionNavigationCallback(NavigationResult result)
        {
        }

        #region Commands
        [BoilerplateGenerator.PrismCommand]
        private void TabSelectedCommandHandler(object indexObject)
        {
            // A command parameter that is not a boxed int is ignored and leaves the tabs
            // unchanged.
            if (indexObject is not int index)
            {
                return;
            }

            SwitchTab((HomeTabEnum)index);
        }

        [BoilerplateGenerator.PrismCommand]
        private void AppSettingsTappedCommandHandler()
        {
            // Closing the snackbar first returns SelectedTabIndex to the viewed tab before the
            // page change.
            CloseMoreSnackbarCommandHandler();
            ReadNotifications();
            _taskManager.InvokeOnMainThread(() =>
            {
                _navigationService.NavigateAsync("AppSettingsPage");
            });
        }

        [BoilerplateGenerator.PrismCommand]
        private void CloseMoreSnackbarCommandHandler()
        {
            IsMoreSnackbarOpen = false;
            IsMoreSnackbarOverlayOpen = false;
            SwitchTab((HomeTabEnum)ViewedTabIndex);
        }

        [BoilerplateGenerator.PrismCommand]
        private void GeoActionsTappedCommandHandler()
        {
            CloseMoreSnackbarCommandHandler();
            _navigationService.NavigateAsync("GeoActionListPage");
        }

        [BoilerplateGenerator.PrismCommand]
        private async void AccessSharingTappedCommandHandler()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await _alertService.DisplayAlert(
                    LanguageResource.VisitorAccessSharingTitle,
                    LanguageResource.InternetAccessRequired,
                    LanguageResource.Ok);
                return;
            }
            
            CloseMoreSnackbarCommandHandler();
            
            var authenticationResult = await _userAuthenticationService.AuthenticateUser(
                AuthenticationRequestTypeEnum.Always);
            
            if (authenticationResult.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
            {
                return;
            }

            _taskManager.InvokeOnMainThread(async () =>
            {
                await _navigationService.NavigateAsync("AccessSharingPage");
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Handles three cases. Home and other ordinary tabs close the More snackbar and set both
        /// indexes. The More tab toggles the snackbar. Notifications are marked read before
        /// _previousTabIndex takes the new value.
        /// </summary>
        private void SwitchTab(HomeTabEnum tab)
        {
            ReadNotifications();
            _previousTabIndex = (int)tab;
            int index;

            if (tab == HomeTabEnum.Home)
            {
                // This is here to handle the weird case when a user clicks the modal "Home" button,
                //   and it navigates to the home tab, but the modal is left open.
                IsMoreSnackbarOpen = false;
                
                index = (int)tab;
                ViewedTabIndex = (int)tab;
                SelectedTabIndex = index;

                // This hack solves an issue on iOS, where the animation fails to play when
                //   being shown and hidden again quickly
                if (PlatformHardware.IsIos())
                {
                    IsMoreSnackbarOverlayOpen = true;
                    _taskManager.InvokeOnMainThreadAfterDelay(
                        TimeSpan.FromMilliseconds(2),
                        () => IsMoreSnackbarOverlayOpen = false);
                }
                else
                {
                    IsMoreSnackbarOverlayOpen = false;
                }
            }
            // Switch tabs
            else if (tab != HomeTabEnum.More)
            {
                IsMoreSnackbarOpen = false;
                IsMoreSnackbarOverlayOpen = false;
                
                index = (int)tab;
                ViewedTabIndex = (int)tab;
                SelectedTabIndex = index;
            }
            // Show modal
            else
            {
                // A second tap on More while it is selected closes the snackbar and restores the
                // highlight. Example: viewing Inbox, tap More, and More is selected with the
                // snackbar open. Tap More again and the selection goes back to Inbox, while
                // ViewedTabIndex stays on Inbox.
                if (SelectedTabIndex == (int)tab)
                {
                    IsMoreSnackbarOpen = false;
                    IsMoreSnackbarOverlayOpen = false;
                    SelectedTabIndex = ViewedTabIndex;
                }
                else
                {
                    IsMoreSnackbarOpen = true;
                    IsMoreSnackbarOverlayOpen = true;
                    SelectedTabIndex = (int)tab;
                }
            }
         }

        /// <summary>
        /// Runs only when the tab being left had index 2 and the count is non-zero. Example: 3
        /// unread, leaving tab 2 for tab 0. All notifications are marked read,
        /// AllNotificationsReadEvent is published, and the count becomes 0 on the main thread.
        /// </summary>
        private void ReadNotifications()
        {
            if (_previousTabIndex != 2 ||
                UnreadNotificationCount == 0)
            {
                return;
            }
            
            Task.Run(async () =>
            {
                await _databaseService.ReadAllNotificationsAsync();
                _eventAggregator.GetEvent<AllNotificationsReadEvent>().Publish();
                _taskManager.InvokeOnMainThread(() => UnreadNotificationCount = 0);
            });
        }

        private void NotificationGeneratedEventHandler(NotificationModel notification)
        {
            // The count only goes up here. ReadNotifications resets it to 0.
            UnreadNotificationCount++;
        }

        private void AccessShareAcceptedEventHandler()
        {
            // The badge follows the stored preference instead of being forced on, so a false or
            // missing value hides it.
            IsNewShareAvailableBadgeVisible = Preferences.Get(
                "NewAccessShareAvailableBadgeVisible",
                false);
        }
        #endregion
    }
}
