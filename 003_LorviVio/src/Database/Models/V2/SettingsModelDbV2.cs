/*
 * Stores the app-wide settings: home view, language, connection timeout, notification blocking,
 * double tap requirements, status frame layout, high contrast and text to speech. Update copies
 * all ten non-key columns onto an existing row.
 */
using LorviVio.Enums;
using SQLite;


namespace LorviVio.Database.Models.V2
{
    public class SettingsModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DefaultHomeViewEnum DefaultHomeView { get; set; }

        public LanguageTranslationEnum SelectedLanguage { get; set; }

        /// <summary>
        /// The timeout is stored in seconds as a plain int, with no range check in this class.
        /// </summary>
        public int ConnectionTimeoutS { get; set; }

        public bool BlockAllNotifications { get; set; }

        /// <summary>
        /// The nullable flags have three states, so null is kept apart from an explicit false.
        /// </summary>
        public bool? AppRequiresDoubleTapActivations { get; set; }

        public bool? WidgetRequiresDoubleTapActivations { get; set; }

        public bool? CarAppRequiresDoubleTapActivations { get; set; }

        /// <summary>
        /// The layout enum is nullable, so no layout at all can be stored.
        /// </summary>
        public ActionStatusFrameLayoutEnum? SelectedActionStatusFrameLayout { get; set; }

        public bool? HighContrastModeActivated { get; set; }

        public bool? TextToSpeech { get; set; }

        //update
        public static void Update(SettingsModelDbV2 source, SettingsModelDbV2 destination)
        {
            //data
            destination.AppRequiresDoubleTapActivations = source.AppRequiresDoubleTapActivations;
            destination.WidgetRequiresDoubleTapActivations = source.WidgetRequiresDoubleTapActivations;
            destination.CarAppRequiresDoubleTapActivations = source.CarAppRequiresDoubleTapActivations;
            destination.DefaultHomeView = source.DefaultHomeView;
            destination.ConnectionTimeoutS = source.ConnectionTimeoutS;
            destination.BlockAllNotifications = source.BlockAllNotifications;
            destination.SelectedLanguage = source.SelectedLanguage;
            destination.SelectedActionStatusFrameLayout = source.SelectedActionStatusFrameLayout;
            destination.HighContrastModeActivated = source.HighContrastModeActivated;
            // Nulls are copied like any value, so a source whose nullable settings are null clears
            // the destination's values instead of keeping them.
            destination.TextToSpeech = source.TextToSpeech;
        }
    }
}
