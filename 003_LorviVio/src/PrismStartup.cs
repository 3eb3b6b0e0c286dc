/*
 * Configures the app's Prism startup on a DryIoc container in three stages. Configure chains them
 * onto the builder: RegisterTypes maps pages to view models and interfaces to singleton services,
 * and OnInitialized then resolves some of those services to run launch work. That work sends
 * stored crash reports, registers the Syncfusion license, sets up OneSignal, resets preferences
 * and the database on first install, checks for a data remap, adds Shiny notification channels,
 * processes iOS notifications and checks for updates. DetermineStartupPage reads two stored
 * preference flags and picks the first navigation route. Several of these steps are started with
 * Task.Run and are not awaited.
 */
using DryIoc;
using Microsoft.Maui.Storage;
using LorviVio.Database;
using LorviVio.Interfaces;
using LorviVio.Options;
using LorviVio.Services;
using LorviVio.Services.AppStateService;
using LorviVio.Services.BluetoothConnectionService;
using LorviVio.Services.CustomNotificationService;
using LorviVio.Services.DeviceNetworkInfo;
using LorviVio.Services.FileStorageService;
using LorviVio.Services.KeyboardService;
using LorviVio.Services.NotificationProcessingService;
using LorviVio.Services.PermissionService;
using LorviVio.Services.SecureStorageService;
using LorviVio.Services.SignInService;
using LorviVio.Utilities;
using LorviVio.ViewModels;
using LorviVio.ViewModels.AccessSharing;
using LorviVio.ViewModels.AddRemoveFavorites;
using LorviVio.ViewModels.AddSmartDevice;
using LorviVio.ViewModels.AppAuthentication;
using LorviVio.ViewModels.AppSettings;
using LorviVio.ViewModels.DeviceDetail;
using LorviVio.ViewModels.DeviceSettings;
using LorviVio.ViewModels.GeoActions;
using LorviVio.ViewModels.HomePage;
using LorviVio.ViewModels.HomePage.Favorites;
using LorviVio.ViewModels.HomePage.FavoritesTab;
using LorviVio.ViewModels.NoDevicesFound;
using LorviVio.ViewModels.RegistrationJourney;
using LorviVio.ViewModels.SelectionPages;
using LorviVio.Views;
using LorviVio.Views.AccessSharing;
using LorviVio.Views.AddRemoveFavorites;
using LorviVio.Views.AddSmartDevice;
using LorviVio.Views.AppAuthentication;
using LorviVio.Views.AppSettings;
using LorviVio.Views.DeviceDetail;
using LorviVio.Views.DeviceSettings;
using LorviVio.Views.GeoActions;
using LorviVio.Views.HomePage;
using LorviVio.Views.HomePage.Favorites;
using LorviVio.Views.NoDevicesFound;
using LorviVio.Views.RegistrationJourney;
using LorviVio.Views.SelectionPages;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Shiny.BluetoothLE;
using Shiny.Notifications;
using Syncfusion.Licensing;

//Documentation for Prism DryIoc used: Documentation: https://docs.prismlibrary.com/docs/maui/dryioc/getting-started
//Also worth checking out the Unity version: https://docs.prismlibrary.com/docs/unity/getting-started
namespace LorviVio;

/// <summary>
/// Holds only static members and is never instantiated; Configure is its single entry point for the
/// builder.
/// </summary>
class PrismStartup
{
    /// <summary>
    /// Wires the three startup stages onto the Prism builder in one fluent chain and returns
    /// nothing.
    /// </summary>
    public static void Configure(PrismAppBuilder builder)
    {
        // RegisterTypes and OnInitialized are passed as method groups for Prism to call later.
        // DetermineStartupPage() is called right here, while the chain is built, so its preference
        // reads happen before any of OnInitialized's work, including the data remap check.
        builder.RegisterTypes(RegisterTypes)
            .OnInitialized(OnInitialized)
            .CreateWindow(DetermineStartupPage());
    }

    /// <summary>
    /// This method is called after RegisterTypes.
    /// Github repo for source code: https://github.com/PrismLibrary/Prism
    /// Documentation for this method: https://docs.prismlibrary.com/reference/maui-container-registration-module-iregistermodules.html#maui_container_registration_module_iregistermodules_oninitialized_prism_ioc_icontainerprovider_
    /// </summary>
    /// <param name="container"></param>
    public static void OnInitialized(IContainerProvider container)
    {
        // Resolving the crash service installs its crash handlers; the crashes earlier runs kept are sent.
        var crashSendService = container.Resolve<ICrashSendService>();
        // Crash sending runs on a thread-pool task that nobody awaits, so startup goes on while
        // reports upload, and any exception it throws is not seen here.
        Task.Run(crashSendService.SendCrashes);

        //Resolve options for Syncfusion License and OneSignal
        IOptionsProvider optionsProvider = container.Resolve<IOptionsProvider>();
        // Syncfusion license
        SyncfusionOptions? syncfusionOptions = optionsProvider.GetOption<SyncfusionOptions>();
        // If no SyncfusionOptions are configured, the null-conditional passes null as the license
        // key instead of throwing here.
        SyncfusionLicenseProvider.RegisterLicense(syncfusionOptions?.ConnectionString);

        // OneSignal 
        OneSignalOptions? oneSignalOptions = optionsProvider.GetOption<OneSignalOptions>();
        // A missing OneSignal option falls back to String.Empty, so Initialize always gets a
        // non-null argument.
        OneSignalSDK.DotNet.OneSignal.Initialize(oneSignalOptions?.ConnectionString ?? String.Empty);
        // The task returned by the permission request is not awaited, so the rest of OnInitialized
        // runs while the prompt may still be open.
        OneSignalSDK.DotNet.OneSignal.Notifications.RequestPermissionAsync(true);
        // Every notification OneSignal is about to show in the foreground is routed through
        // OneSignalHelper.ProcessReceivedNotification. The handler stays attached for the life of
        // the process.
        OneSignalSDK.DotNet.OneSignal.Notifications.ForegroundWillDisplay += OneSignalHelper.ProcessReceivedNotification;
        // Runs after Initialize, so the helper reads its id from an SDK that is already set up.
        OneSignalHelper.InitializeOneSignalId();

        // Track records the running version so that IsFirstLaunchEver on the next line reflects
        // this launch. Reading the flag before tracking would not give the right answer.
        VersionTracking.Track();
        //run On First Install Only
        if (VersionTracking.IsFirstLaunchEver)
        {
            // These preference writes run only on the very first launch, so later launches keep
            // whatever values the user or app has stored since.
            Preferences.Set("OtpCooldownKey", 0);
            // Text-to-speech for notifications starts switched on for a fresh install.
            Preferences.Set("IsNotificationTextToSpeechEnabled", true); //default to True
            // Set flag to false to indicate we need to show the prompt
            Preferences.Set("NotificationBlockedStateConfirmed", false);
            // The service is a singleton, so this is the same instance that later callers resolve.
            IDatabaseService databaseService = container.Resolve<IDatabaseService>();
            // Startup blocks on GetResult until the tables are dropped and recreated, so the remap
            // check and the rest of launch see a fresh schema. An exception from the recreate
            // surfaces here and stops OnInitialized.
            if (databaseService != null)
                Task.Run(() => databaseService.DropAndCreateTablesAsync()).GetAwaiter().GetResult();
        }

        // Data Remap Service
        var dataRemapService = container.Resolve<IDataRemapService>();
        // Runs on every launch, after any first-install table reset, so it checks against the
        // schema that now exists.
        dataRemapService.CheckIfDataRemapIsRequired();

        //Register Notification Channels
        SetupNotificationChannels(container);
        
        // Channels are registered before the iOS notification step, so handling that step starts
        // can already use them.
        ProcessIosNotifications(container);
        
        // Last step of OnInitialized; the update check is started but not waited for.
        CheckForAppUpdates(container);
    }

    /// <summary>
    /// Resolves the singleton update service and starts its check on a background task that is not
    /// awaited.
    /// </summary>
    private static void CheckForAppUpdates(IContainerProvider container)
    {
        // Check for App Updates
        var appUpdateService = container.Resolve<IAppUpdateService>();
        // The async lambda awaits CheckAppUpdates inside the task, but the task itself is
        // discarded, so its outcome never comes back to startup.
        Task.Run(async () => await appUpdateService.CheckAppUpdates());
    }

    /// <summary>
    /// Runs stored-notification handling at startup on iOS only; every other platform returns at
    /// once.
    /// </summary>
    private static void ProcessIosNotifications(IContainerProvider container)
    {
        // The platform is checked before anything is resolved, so other platforms never build the
        // processing service.
        if (PlatformHardware.GetPlatformHardware() != Enums.PlatformHardwareEnum.Ios)
            return;

        var notificationProcessingService = container.Resolve<INotificationProcessingService>();
        // A null from Resolve simply skips the step; otherwise ProcessOnStartup runs on an
        // unawaited background task.
        if (notificationProcessingService != null)
            Task.Run(()=>notificationProcessingService.ProcessOnStartup());
    }

    /// <summary>
    /// This method is used to register all modules, fonts, depedency injection and other items in the app container
    /// Documentation for this method: https://docs.prismlibrary.com/docs/maui/dependency-injection
    /// Prism Library github: https://github.com/PrismLibrary/Prism
    /// This Prism documentation is examples are for Xamarin, but still very much relevant. It helps demonstrate the function of container register types etc..
    /// Prism documentation (link): https://docs.prismlibrary.com/reference/maui-container-registration-module-iregistermodules.html#maui_container_registration_module_iregistermodules_registertypes_prism_ioc_icontainerregistry_
    /// </summary>
    /// <param name="containerRegistry"></param>
    public static void RegisterTypes(IContainerRegistry containerRegistry)
    {
        #region Registration
        // Each RegisterForNavigation pairs a page with its view model under the page's type name.
        // The nameof routes built in DetermineStartupPage only resolve because these pages are
        // registered here.
        containerRegistry.RegisterForNavigation<DataDeclarationPage, DataDeclarationPageViewModel>();
        containerRegistry.RegisterForNavigation<UserRegistrationPage, UserRegistrationPageViewModel>();
        containerRegistry.RegisterForNavigation<NumberVerificationPage, NumberVerificationPageViewModel>();
        containerRegistry.RegisterForNavigation<OtpVerificationPage, OtpVerificationPageViewModel>();
        containerRegistry.RegisterForNavigation<TermsAndConditionsPage, TermsAndConditionsPageViewModel>();
        #endregion
        
        # region SelectionPages
        // A single selection page shared by any flow that navigates to it by name.
        containerRegistry.RegisterForNavigation<ItemSelectionPage, ItemSelectionPageViewModel>();
        #endregion
        
        # region AddSmartDevices
        // Registered the same way as the other pages, so it is reachable by name from any
        // navigation call.
        containerRegistry.RegisterForNavigation<AddSmartDevicePage, AddSmartDevicePageViewModel>();
        #endregion
        
        # region AppSettings Pages

        // Includes SettingsLoadingPage, one of the startup routes DetermineStartupPage can return.
        containerRegistry.RegisterForNavigation<AppSettingsPage, AppSettingsPageViewModel>();
        containerRegistry.RegisterForNavigation<SmartDeviceDetailPage, SmartDeviceDetailPageViewModel>();
        containerRegistry.RegisterForNavigation<UltraDeviceDetailPage, UltraDeviceDetailPageViewModel>();
        containerRegistry.RegisterForNavigation<BackupManagementPage, BackupManagementPageViewModel>();
        containerRegistry.RegisterForNavigation<SettingsLoadingPage, SettingsLoadingPageViewModel>();
        containerRegistry.RegisterForNavigation<ReorderFavoritesPage, ReorderFavoritesPageViewModel>();
        containerRegistry.RegisterForNavigation<UltraSettingsPage, UltraSettingsPageViewModel>();
        #endregion
        
        #region Add/Remove Favorite Pages
        // A single page handles both adding and removing favorites.
        containerRegistry.RegisterForNavigation<AddRemoveFavoritePage, AddRemoveFavoritePageViewModel>();
      
        #endregion
        
        #region App Settings Pages
        
        // Page registrations continue under this region; the grouping has no effect at runtime.
        containerRegistry.RegisterForNavigation<DoubleTapPage, DoubleTapPageViewModel>();
        containerRegistry.RegisterForNavigation<UserInformationPage, UserInformationPageViewModel>();
        containerRegistry.RegisterForNavigation<ActionStatusSelectionPage, ActionStatusSelectionPageViewModel>();
        // NoDevicesFoundPage is registered with these pages, although its view and view model
        // namespaces are separate.
        containerRegistry.RegisterForNavigation<NoDevicesFoundPage, NoDevicesFoundPageViewModel>();
        
        // Every page that follows is registered for navigation in the same way.
        containerRegistry.RegisterForNavigation<TextToSpeechPage, TextToSpeechPageViewModel>();
        containerRegistry.RegisterForNavigation<DefaultHomeTabPage, DefaultHomeTabPageViewModel>();
        containerRegistry.RegisterForNavigation<LanguageSelectionPage, LanguageSelectionPageViewModel>();
        containerRegistry.RegisterForNavigation<AboutPage, AboutPageViewModel>();
        containerRegistry.RegisterForNavigation<SecurityPage, SecurityPageViewModel>();
        containerRegistry.RegisterForNavigation<AppearancePage, AppearancePageViewModel>();
        containerRegistry.RegisterForNavigation<SmartSettingsPage, SmartSettingsPageViewModel>();
        containerRegistry.RegisterForNavigation<AppAuthenticationPage, AppAuthenticationPageViewModel>();
        containerRegistry.RegisterForNavigation<AppUpdatesPage, AppUpdatesPageViewModel>();
        #endregion
        
        #region Device Settings Pages
        // Admin and developer pages for a device, reached by navigation name.
        containerRegistry.RegisterForNavigation<DevicesAdminsPage, DevicesAdminsPageViewModel>();
        containerRegistry.RegisterForNavigation<DeveloperOptionsPage, DeveloperOptionsPageViewModel>();
        
        #endregion
        
        #region Geo Action Pages
        // The pages used to list, add, edit and place geo actions, including a map search page.
        containerRegistry.RegisterForNavigation<GeoActionListPage, GeoActionListPageViewModel>();
        containerRegistry.RegisterForNavigation<AddEditGeoActionPage, AddEditGeoActionPageViewModel>();
        containerRegistry.RegisterForNavigation<GeoActionTipsPage, GeoActionTipsPageViewModel>();
        containerRegistry.RegisterForNavigation<SearchOnMapPage, SearchOnMapPageViewModel>();
        #endregion
        
        #region Access Sharing Control Pages
        // Pages for sharing device access, including duration, time windows, contacts and logs.
        containerRegistry.RegisterForNavigation<AccessDurationPage, AccessDurationPageViewModel>();
        containerRegistry.RegisterForNavigation<AccessLogsPage, AccessLogsPageViewModel>();
        containerRegistry.RegisterForNavigation<AccessSharingPage, AccessSharingPageViewModel>();
        containerRegistry.RegisterForNavigation<AddEditSharedAccessPage, AddEditSharedAccessPageViewModel>();
        containerRegistry.RegisterForNavigation<ContactSelectionPage, ContactSelectionPageViewModel>();
        containerRegistry.RegisterForNavigation<ManageSharedUsersPage, ManageSharedUsersPageViewModel>();
        containerRegistry.RegisterForNavigation<TimeWindowConfigurationPage, TimeWindowConfigurationPageViewModel>();
        
        #endregion

        // HomeShell is a startup route, so it is registered like the other pages. The tabs that
        // follow use RegisterForRegionNavigation so they can be loaded into regions rather than
        // pushed as full pages.
        containerRegistry.RegisterForNavigation<HomeShell, HomeShellViewModel>();
        
        //Register Regions for Home Shell
        containerRegistry.RegisterForRegionNavigation<FavoritesTab, FavoritesTabViewModel>();
        // Region registrations also pair each tab view with its view model by the view's type
        // name.
        containerRegistry.RegisterForRegionNavigation<DevicesTab, DevicesTabViewModel>();
        containerRegistry.RegisterForRegionNavigation<InboxTab, InboxTabViewModel>();
        containerRegistry.RegisterForRegionNavigation<SupportTab, SupportTabViewModel>();
        containerRegistry.RegisterForRegionNavigation<LoadingTab, LoadingTabViewModel>();
        
        //Device Settings Pages
        containerRegistry.RegisterForNavigation<DeviceSettingsPage, DeviceSettingsPageViewModel>();
        // Customization, notification, icon, color and PIN pages for devices; AppPinPage is also a
        // startup route for alpha builds.
        containerRegistry.RegisterForNavigation<CustomizeDevicePage, CustomizeDevicePageViewModel>();
        containerRegistry.RegisterForNavigation<UltraDeviceNotificationsPage, UltraDeviceNotificationsPageViewModel>();
        containerRegistry.RegisterForNavigation<NotificationTonePage, NotificationTonePageViewModel>();
        containerRegistry.RegisterForNavigation<ManageUltraNotificationsPage, ManageUltraNotificationsPageViewModel>();
        containerRegistry.RegisterForNavigation<CustomizeActionPage, CustomizeActionPageViewModel>();
        containerRegistry.RegisterForNavigation<UltraCustomizeActionPage, UltraCustomizeActionPageViewModel>();
        containerRegistry.RegisterForNavigation<EditIoIconPage, EditIoIconPageViewModel>();
        containerRegistry.RegisterForNavigation<EditIoColorPage, EditIoColorPageViewModel>();
        containerRegistry.RegisterForNavigation<AppPinPage, AppPinPageViewModel>();
        
        #region Interfaces
        // Every RegisterSingleton gives one shared instance per container. The services
        // OnInitialized resolves, such as crash sending, options, database, data remap,
        // notification processing and app updates, depend on these registrations.
        containerRegistry.RegisterSingleton<ISecureStorageService, SecureStorageService>();
        containerRegistry.RegisterSingleton<IOptionsProvider, OptionsProvider>();
        containerRegistry.RegisterSingleton<IOtpService, OtpService>();
        containerRegistry.RegisterSingleton<ILegacyApiService, LegacyApiService>();
        containerRegistry.RegisterSingleton<IBleManagerService, BleManagerService>();
        containerRegistry.RegisterSingleton<ILoggerService, LoggerService>();
        containerRegistry.RegisterSingleton<IApplicationInsightsLoggingService, ApplicationInsightsLoggingService>();
        // The crash service type is fully qualified here rather than imported with a using
        // directive like the other service namespaces.
        containerRegistry.RegisterSingleton<ICrashSendService, Services.CrashSendService.CrashSendService>();
        
        // As a singleton, the database service that OnInitialized uses for the first-install reset
        // is the same instance the rest of the app gets.
        containerRegistry.RegisterSingleton<IDatabaseService, DatabaseService>();
        containerRegistry.RegisterSingleton<ITransferService, TransferService>();
        containerRegistry.RegisterSingleton<INotificationFlagService, NotificationFlagService>();
        containerRegistry.RegisterSingleton<IUserRemoteService, UserRemoteService>();
        containerRegistry.RegisterSingleton<IAlertService, AlertService>();
        containerRegistry.RegisterSingleton<ICustomToastService, CustomToastService>();
        containerRegistry.RegisterSingleton<IUserRegistrationService, UserRegistrationService>();
        containerRegistry.RegisterSingleton<ITaskManager, TaskManager>();
        containerRegistry.RegisterSingleton<IGsmService, GsmService>();
        containerRegistry.RegisterSingleton<IRateOurAppService, RateOurAppService>();
        containerRegistry.RegisterSingleton<IAccessSharingService, AccessSharingService>();
        containerRegistry.RegisterSingleton<IAlertService, AlertService>();
        containerRegistry.RegisterSingleton<INtpService, NtpService>();
        containerRegistry.RegisterSingleton<IActivationService, ActivationService>();
        containerRegistry.RegisterSingleton<IGeoActionService, GeoActionService>();
        containerRegistry.RegisterSingleton<IBackupService, BackupService>();
        // The data remap service resolved in OnInitialized is bound here.
        containerRegistry.RegisterSingleton<IDataRemapService, DataRemapService>();
        containerRegistry.RegisterSingleton<IBackgroundMediatorService, BackgroundMediatorService>();
        containerRegistry.RegisterSingleton<IWidgetUpdateService, WidgetUpdateService>();
        containerRegistry.RegisterSingleton<IApiKeyAuthenticationService, ApiKeyAuthenticationService>();
        containerRegistry.RegisterSingleton<IWebApiService, WebApiService>();
        containerRegistry.RegisterSingleton<IPermissionService, PermissionService>();
        containerRegistry.RegisterSingleton<ISignInService, SigninService>();
        containerRegistry.RegisterSingleton<IKeyboardService, KeyboardService>();
        // Bound as a singleton, so the update check started at launch and any later check use one
        // instance.
        containerRegistry.RegisterSingleton<IAppUpdateService, AppUpdateService>();
        containerRegistry.RegisterSingleton<IUserAuthenticationService, UserAuthenticationService>();
        containerRegistry.RegisterSingleton<IAppStateService, AppStateService>();
        containerRegistry.RegisterSingleton<IImageService, ImageService>();
        containerRegistry.RegisterSingleton<IEmailService, EmailService>();
        containerRegistry.RegisterSingleton<IPhoneNumberService, PhoneNumberService>();
        containerRegistry.RegisterSingleton<IFileTransferService, FileTransferService>();
        containerRegistry.RegisterSingleton<IFileStorageService, FileStorageService>();
        // Last entry in the general service list; the commented groups below add text-to-speech,
        // notification, Bluetooth and custom notification services.
        containerRegistry.RegisterSingleton<IDeviceNetworkInfo, DeviceNetworkInfo>();
        
        //Text-to-Speech Service
        containerRegistry.RegisterSingleton<ITextToSpeechService, TextToSpeechService>();
        
        //Notification Processing Service
        containerRegistry.RegisterSingleton<INotificationProcessingService, NotificationProcessingService>();
        
        //Text-to-Speech Service
        containerRegistry.RegisterSingleton<ITextToSpeechService, TextToSpeechService>();
        
        //BluetoothConnection Service
        containerRegistry.RegisterSingleton<IBluetoothConnectionService, BluetoothConnectionService>();
        
        //Custom Notification Service
        containerRegistry.RegisterSingleton<ICustomNotificationService, CustomNotificationService>();
        // The notification processing service that ProcessIosNotifications resolves on iOS is
        // bound to NotificationProcessingService as a singleton.
        containerRegistry.RegisterSingleton<INotificationProcessingService, NotificationProcessingService>();

        #endregion
        
    }

    /// <summary>
    /// Picks the first route from two stored flags. A configured app goes to HomeShell, or to
    /// SettingsLoadingPage while a data remap is still pending. An app that is not configured
    /// starts the registration journey at DataDeclarationPage, behind AppPinPage in an alpha build that requires its PIN.
    /// </summary>
    private static string DetermineStartupPage()
    {
        bool appIsConfigured = Preferences.Get("AppIsConfigured", false);
        // A missing key counts as "remap required". For example, with AppIsConfigured true and
        // DataRemapRequired never written, the method returns the SettingsLoadingPage route.
        bool dataRemapRequired = Preferences.Get("DataRemapRequired", true);
        // The remap flag only matters for a configured app; an unconfigured app ignores it.
        if (appIsConfigured)
        {
            if (dataRemapRequired)
                return $"/{nameof(NavigationPage)}/{nameof(SettingsLoadingPage)}";
                
            // A configured app with DataRemapRequired false lands on HomeShell.
            return $"/{nameof(NavigationPage)}/{nameof(HomeShell)}";
        }
        
        // Both conditions must hold. A non-alpha build, or an alpha build with
        // IsAlphaAppPinRequired false, goes straight to DataDeclarationPage.
        if (AppBuildTypeHelper.GetEnum() == Enums.AppBuildTypeEnum.Alpha && Constants.InitializationConstants.IsAlphaAppPinRequired)
            return $"/{nameof(NavigationPage)}/{nameof(AppPinPage)}";
        return $"/{nameof(NavigationPage)}/{nameof(DataDeclarationPage)}";
    }

    /// <summary>
    /// Registers the app's Shiny notification channels on each launch, after first removing the
    /// geofence channel whose identifier lacks the v2 suffix.
    /// </summary>
    private static void SetupNotificationChannels(IContainerProvider container)
    {
        // INotificationManager is resolved from the container, like the other services
        // OnInitialized uses.
        var notificationManager = container.Resolve<INotificationManager>();
        // The lookup is only used to decide whether to remove a channel; RemoveChannel is called
        // only when GetChannel returns a non-null channel.
        var channel = notificationManager.GetChannel("com.velnevel.dranonoremote.geofence");
        if (channel != null)
        {
            notificationManager.RemoveChannel("com.velnevel.dranonoremote.geofence");
        }
        // The geofence channel uses High importance and has two actions. Their identifiers are the
        // strings that response handling must compare against.
        notificationManager.AddChannel(new Channel
        {
            Identifier = "com.velnevel.dranonoremote.geofencev2",
            Description = Constants.NotificationChannelConstants.GeoFenceChannelDescription,
            Importance = ChannelImportance.High,
            Actions =
            {
                new ChannelAction()
                {
                    // ActionType Destructive marks this action as destructive in Shiny's action
                    // model; the cancel action that follows uses ActionType.None.
                    Identifier = "geofencetrigger",
                    Title = Resources.LanguageResources.LanguageResource.PerformAction,
                    ActionType = ChannelActionType.Destructive
                },
                new ChannelAction()
                {
                    Identifier = "geofencecancel",
                    Title = Resources.LanguageResources.LanguageResource.Cancel,
                    ActionType = ChannelActionType.None,
                }
            }
        });
        
        // The security PIN channel uses Max importance, the highest of these three channels.
        notificationManager.AddChannel(new Channel
        {
            Identifier = "com.velnevel.dranonoremote.securitypin",
            Description = Constants.NotificationChannelConstants.EnterSecurityPinChannelDescription,
            Importance = ChannelImportance.Max,
            Actions =
            {
                new ChannelAction()
                {
                    // ActionType.TextReply lets the user enter text from the notification itself,
                    // paired with a separate cancel action.
                    Identifier = "EnterSecurityPin",
                    Title = Resources.LanguageResources.LanguageResource.EnterPin,
                    ActionType = ChannelActionType.TextReply,
                },
                new ChannelAction()
                {
                    Identifier = "EnterSecurityPinCancel",
                    Title = Resources.LanguageResources.LanguageResource.Cancel,
                    ActionType = ChannelActionType.None,
                }
            }
        });
        
        
        // The Bluetooth channel has a description and Max importance but no actions, so its
        // notifications carry no action buttons.
        notificationManager.AddChannel(new Channel
        {
            Identifier = "com.velnevel.dranonoremote.blechannel",
            Description = Constants.NotificationChannelConstants.BleChannelDescription,
            Importance = ChannelImportance.Max,
        });
    }
}
