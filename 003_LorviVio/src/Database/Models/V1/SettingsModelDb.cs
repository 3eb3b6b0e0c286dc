/*
 * Stores the app settings: default home view, language, connection timeout, notification blocking,
 * double-tap requirements, status frame layout, high contrast and text to speech.
 */
using LorviVio.Enums;
using SQLite;

namespace LorviVio.Database.Models.V1;

public class SettingsModelDb
{
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }

    public DefaultHomeViewEnum DefaultHomeView { get; set; }

    public LanguageTranslationEnum SelectedLanguage { get; set; }

    public int ConnectionTimeoutS { get; set; }

    public bool BlockAllNotifications { get; set; }

    /// <summary>
    /// The nullable flags can hold null as a state separate from false. Code that reads them must
    /// decide what null means.
    /// </summary>
    public bool? AppRequiresDoubleTapActivations { get; set; }

    public bool? WidgetRequiresDoubleTapActivations { get; set; }
    
    public bool? CarAppRequiresDoubleTapActivations{get;set;}

    public ActionStatusFrameLayoutEnum? SelectedActionStatusFrameLayout { get; set; }

    public bool? HighContrastModeActivated { get; set; }
    
    public bool? TextToSpeech{get;set;}

    /// <summary>
    /// Copies every property except Id. Nulls in the nullable fields are copied too, so they clear
    /// any value the destination held.
    /// </summary>
    public static void Update(SettingsModelDb source, SettingsModelDb destination)
    {
        destination.AppRequiresDoubleTapActivations = source.AppRequiresDoubleTapActivations;
        destination.WidgetRequiresDoubleTapActivations = source.WidgetRequiresDoubleTapActivations;
        destination.CarAppRequiresDoubleTapActivations = source.CarAppRequiresDoubleTapActivations;
        destination.DefaultHomeView = source.DefaultHomeView;
        destination.ConnectionTimeoutS = source.ConnectionTimeoutS;
        destination.BlockAllNotifications = source.BlockAllNotifications;
        destination.SelectedLanguage = source.SelectedLanguage;
        destination.SelectedActionStatusFrameLayout = source.SelectedActionStatusFrameLayout;
        destination.HighContrastModeActivated = source.HighContrastModeActivated;
        destination.TextToSpeech = source.TextToSpeech;
    }
}
