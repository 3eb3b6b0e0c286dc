/*
 * Flat record of app-wide settings for a version 1 backup.
 */
using LorviVio.Enums;


namespace LorviVio.Models.Backups.V1
{
    public class SettingsModelBackupV1
    {
        public DefaultHomeViewEnum DefaultHomeView { get; set; }
        public LanguageTranslationEnum SelectedLanguage { get; set; }
        public int ConnectionTimeoutS { get; set; }
        public bool BlockAllNotifications { get; set; }
        /// <summary>
        /// The three double-tap flags are nullable, so a backup can leave each unset, distinct from
        /// false.
        /// </summary>
        public bool? AppRequiresDoubleTapActivations { get; set; }
        public bool? WidgetRequiresDoubleTapActivations { get; set; }
        public bool? CarAppRequiresDoubleTapActivations { get; set; }
    }
}
