/*
 * Gathers route and key strings for page navigation. Page names are grouped by area: onboarding,
 * devices, settings, maps, sharing, device and action configuration, and updates. The last block
 * holds keys named after navigation models. Most values come from nameof, so each equals its own
 * field name, and a few are literals. Field names in a class are unique and none of the literals
 * matches another value, so every string here is distinct. The class is internal, so only this
 * assembly can read it.
 */
namespace LorviVio.Constants
{
    internal static class NavigationConstants
    {
        /// <summary>
        /// This is the only value with a leading slash. Unlike the nameof entries, its text isn't
        /// tied to a field name, so renaming RootPage leaves the route text unchanged.
        /// </summary>
        public const string RootPage = "/NavigationPage";

        /// <summary>
        /// nameof turns the identifier into text, so DataDeclarationPage becomes
        /// "DataDeclarationPage". Renaming such a field also changes its string, and any text
        /// elsewhere that must equal it has to change too.
        /// </summary>
        public const string DataDeclarationPage = nameof(DataDeclarationPage);
        public const string UserRegistrationPage = nameof(UserRegistrationPage);
        public const string NumberVerificationPage = nameof(NumberVerificationPage);
        public const string OtpVerificationPage = nameof(OtpVerificationPage);
        public const string TermsAndConditionsPage = nameof(TermsAndConditionsPage);
        public const string ItemSelectionPage = nameof(ItemSelectionPage);

        /// <summary>
        /// HomePage is a literal, "HomeShell", rather than its field name, so the field name and
        /// the route text can change independently.
        /// </summary>
        public const string HomePage = "HomeShell";

        //Devices
        public const string AddSmartDevicePage = nameof(AddSmartDevicePage);
        public const string SmartDeviceDetailPage = nameof(SmartDeviceDetailPage);
        public const string UltraDeviceDetailPage = nameof(UltraDeviceDetailPage);
        public const string NoDevicesFoundPage = nameof(NoDevicesFoundPage);

        //Settings
        public const string BackupManagementPage = nameof(BackupManagementPage);
        public const string SettingsLoadingPage = nameof(SettingsLoadingPage);


        /// <summary>
        /// The strings follow the field names exactly, including the plural in ReorderFavoritesPage
        /// and the singular in AddRemoveFavoritePage.
        /// </summary>
        public const string ReorderFavoritesPage = nameof(ReorderFavoritesPage);

        public const string UltraSettingsPage = nameof(UltraSettingsPage);
        public const string AddRemoveFavoritePage = nameof(AddRemoveFavoritePage);
        public const string DoubleTapPage = nameof(DoubleTapPage);
        public const string ManageUltraNotificationsPage = nameof(ManageUltraNotificationsPage);

        public const string AppPinPage = nameof(AppPinPage);
        public const string AppSettingsPage = nameof(AppSettingsPage);
        public const string AboutPage = nameof(AboutPage);
        public const string UserInformationPage = nameof(UserInformationPage);

        //Non settings Pages
        public const string SmartSettingsPage = nameof(SmartSettingsPage);

        //App Settings Pages
        public const string AppearancePage = nameof(AppearancePage);
        public const string TextToSpeechPage = nameof(TextToSpeechPage);
        public const string DefaultHomeTabPage = nameof(DefaultHomeTabPage);
        public const string LanguageSelectionPage = nameof(LanguageSelectionPage);
        public const string SecurityPage = nameof(SecurityPage);
        public const string AppAuthenticationPage = nameof(AppAuthenticationPage);

        //Map Pages
        public const string AddEditGeoActionPage = nameof(AddEditGeoActionPage);
        public const string GeoActionListPage = nameof(GeoActionListPage);
        public const string GeoActionTipsPage = nameof(GeoActionTipsPage);
        public const string SearchOnMapPage = nameof(SearchOnMapPage);

        //Sharing
        public const string AccessDurationPage = nameof(AccessDurationPage);
        /// <summary>
        /// Several sharing pages have matching navigation model keys below, such as
        /// AccessLogsPageNavigationModel. AddEditSharedAccessNavigationModel drops the Page part of
        /// its page's name.
        /// </summary>
        public const string AccessLogsPage = nameof(AccessLogsPage);
        public const string AccessSharingPage = nameof(AccessSharingPage);
        public const string AddEditSharedAccessPage = nameof(AddEditSharedAccessPage);
        public const string ContactSelectionPage = nameof(ContactSelectionPage);
        public const string ManageSharedUsersPage = nameof(ManageSharedUsersPage);
        public const string TimeWindowConfigurationPage = nameof(TimeWindowConfigurationPage);



        //Device Configurations
        public const string DeviceSettingsPage = nameof(DeviceSettingsPage);
        public const string CustomizeDevicePage = nameof(CustomizeDevicePage);
        public const string DevicesAdminsPage = nameof(DevicesAdminsPage);
        public const string UltraDeviceNotificationsPage = nameof(UltraDeviceNotificationsPage);
        public const string NotificationTonePage = nameof(NotificationTonePage);


        //Update
        public const string AppUpdatesPage = nameof(AppUpdatesPage);

        //Action Configurations
        public const string ActionStatusSelectionPage = nameof(ActionStatusSelectionPage);
        /// <summary>
        /// DeveloperOptionsPage sits in this block, but grouping has no effect on a value: it is
        /// just another nameof-derived page name.
        /// </summary>
        public const string CustomizeActionPage = nameof(CustomizeActionPage);
        public const string DeveloperOptionsPage = nameof(DeveloperOptionsPage);
        public const string UltraCustomizeActionPage = nameof(UltraCustomizeActionPage);

        //Page Navigation Variables
        public const string EditIoIconPage = nameof(EditIoIconPage);
        public const string EditIoColorPage = nameof(EditIoColorPage);

        /// <summary>
        /// The entries from here on are named after navigation models rather than pages, and nameof
        /// ties each text to its field name. Most end in NavigationModel. DeviceDetailPageDevice
        /// does not, and AppUpdatePageForceToRootNavigationModel adds a ForceToRoot part.
        /// </summary>
        public const string EditIoPageNavigationModel = nameof(EditIoPageNavigationModel);
        public const string EditIoColorPageNavigationModel = nameof(EditIoColorPageNavigationModel);
        public const string NumberVerificationPageNavigationModel = nameof(NumberVerificationPageNavigationModel);
        public const string ItemSelectionPageNavigationModel = nameof(ItemSelectionPageNavigationModel);
        /// <summary>
        /// ItemSelection, ManageSharedUsers and ContactSelection each have a separate Return key.
        /// The forward and return strings differ by that word, so the two keys of a pair never
        /// collide.
        /// </summary>
        public const string ItemSelectionPageReturnNavigationModel = nameof(ItemSelectionPageReturnNavigationModel);
        public const string OtpVerificationPageNavigationModel = nameof(OtpVerificationPageNavigationModel);
        public const string DeviceDetailPageDevice = nameof(DeviceDetailPageDevice);
        public const string NoDevicesFoundNavigationModel = nameof(NoDevicesFoundNavigationModel);
        public const string SettingsLoadingPageNavigationModel = nameof(SettingsLoadingPageNavigationModel);
        public const string AddRemoveFavoritePageNavigationModel = nameof(AddRemoveFavoritePageNavigationModel);
        public const string DeviceSettingsPageNavigationModel = nameof(DeviceSettingsPageNavigationModel);
        /// <summary>
        /// This entry is a literal rather than nameof. Its text,
        /// "ActionStatusSelectionPageNavigationModel", contains "Page" while the field name
        /// doesn't, so renaming the field keeps the text. It still matches no other value in the
        /// class.
        /// </summary>
        public const string ActionStatusSelectionNavigationModel = "ActionStatusSelectionPageNavigationModel";
        public const string ActionStatusSelectedActionsNavigationModel = nameof(ActionStatusSelectedActionsNavigationModel);
        public const string AddEditSharedAccessNavigationModel = nameof(AddEditSharedAccessNavigationModel);
        public const string AccessDurationNavigationModel = nameof(AccessDurationNavigationModel);
        public const string SearchOnMapNavigationModel = nameof(SearchOnMapNavigationModel);
        public const string TimeWindowNavigationModel = nameof(TimeWindowNavigationModel);
        public const string AddEditGeoActionNavigationModel = nameof(AddEditGeoActionNavigationModel);
        public const string CustomizeDevicePageNavigationModel = nameof(CustomizeDevicePageNavigationModel);
        public const string LanguageSelectionPageNavigationModel = nameof(LanguageSelectionPageNavigationModel);
        public const string AppearanceSelectionPageNavigationModel = nameof(AppearanceSelectionPageNavigationModel);
        public const string BackupManagementPageNavigationModel = nameof(BackupManagementPageNavigationModel);
        public const string ManageSharedUsersPageNavigationModel = nameof(ManageSharedUsersPageNavigationModel);
        public const string ManageSharedUsersPageReturnNavigationModel = nameof(ManageSharedUsersPageReturnNavigationModel);
        public const string ContactSelectionPageNavigationModel = nameof(ContactSelectionPageNavigationModel);
        public const string ContactSelectionPageReturnNavigationModel = nameof(ContactSelectionPageReturnNavigationModel);
        public const string UltraDeviceNotificationsNavigationModel = nameof(UltraDeviceNotificationsNavigationModel);
        public const string UltraDeviceNotificationToneNavigationModel = nameof(UltraDeviceNotificationToneNavigationModel);
        public const string ViewDevicePageNavigationModel = nameof(ViewDevicePageNavigationModel);
        public const string AccessLogsPageNavigationModel = nameof(AccessLogsPageNavigationModel);
        public const string TermsAndConditionsPageNavigationModel = nameof(TermsAndConditionsPageNavigationModel);
        public const string DataDeclarationPageNavigationModel = nameof(DataDeclarationPageNavigationModel);
        public const string AppUpdatePageForceToRootNavigationModel = nameof(AppUpdatePageForceToRootNavigationModel);



    }
}
