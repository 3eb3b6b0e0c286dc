/*
 * Key strings for settings and app state: consent flags, language choice, OTP state, badges,
 * update reminders, lockout, tokens and configuration flags. Each value is a literal, so renaming
 * a field leaves its key text unchanged. Editing a text, however, makes any value kept under the
 * old text unreachable through that key.
 */
namespace LorviVio.Constants
{
    internal static class PreferenceConstants
    {
        public const string DataDeclarationAcceptedKey = "DataDeclarationAccepted";
        /// <summary>
        /// Unlike DataDeclarationAcceptedKey above, this text keeps the Key suffix of its field
        /// name, so the two consent keys don't follow one pattern.
        /// </summary>
        public const string TermsAndConditionsAcceptedKey = "TermsAndConditionsAcceptedKey";
        public const string TranslatorModeActive = "TranslatorModeActive";
        public const string OtpCooldownKey = "OtpCooldownKey";

        public const string SelectedLanguageTag = "SelectedLanguageTag";
        public const string SelectedLanguage = "SelectedLanguage";

     
        public const string OnlineBackupDeclinedGuid = "OnlineBackupDeclinedGuid";

        public const string DeveloperModeActive = "DeveloperModeActive";

        public const string NoLanguageSetDefault = "NoLanguageSetDefault";

        public const string BatteryOptimizationRequestedFromStartup = "BatteryOptimizationRequestedFromStartup";


        public const string CachedRequiredVersion = "CachedRequiredVersion";

        public const string LatestUpdateAvailableReminderCount = "LatestUpdateAvailableReminderCount";

        public const string IsAppearanceSettingsNewBadgeVisible = "IsAppearanceSettingsNewBadgeVisible";
        public const string HasCarplayMaxEightFavoritesWarningBeenShown = "HasCarplayMaxEightFavoritesWarningBeenShown";
        public const string NewAccessShareAvailableBadgeVisible = "NewAccessShareAvailableBadgeVisible";

     
        public const string AppPinLockout = "AppPinLockout";
        public const string IsNotificationTextToSpeechEnabled = "IsNotificationTextToSpeechEnabled";

        /// <summary>
        /// OtpToken and AccessToken are only key names; no token values are defined here.
        /// </summary>
        public const string OtpToken = "OtpToken";
        public const string AccessToken = "AccessToken";
        public const string AppIsConfigured = "AppIsConfigured";
        public const string IsAustralasianUser = "IsAustralasianUser";
        public const string DataRemapRequired = "DataRemapRequired";

        public const string UserAuthenticationConfig = "UserAuthenticationConfig";
        public const string NotificationBlockedStateConfirmed = "NotificationBlockedStateConfirmed";

        public const string ApiUserUpdatedWithDeviceInfo = "ApiUserUpdatedWithDeviceInfo";
    }

    
}
