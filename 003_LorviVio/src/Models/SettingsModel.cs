using LorviVio.Enums;

namespace LorviVio.Models;

/// <summary>
/// The app-wide settings. The fields are those of SettingsModelDbV2; SettingsModelMapper fills
/// the defaults of values a stored row lacks.
/// </summary>
public class SettingsModel
{
    public int Id { get; set; }
    public DefaultHomeViewEnum DefaultHomeView { get; set; }
    public LanguageTranslationEnum SelectedLanguage { get; set; }
    /// <summary>
    /// A timeout in seconds.
    /// </summary>
    public int ConnectionTimeoutS { get; set; }
    public bool BlockAllNotifications { get; set; }
    public bool AppRequiresDoubleTapActivations { get; set; }
    public bool WidgetRequiresDoubleTapActivations { get; set; }
    public bool CarAppRequiresDoubleTapActivations { get; set; }
    public ActionStatusFrameLayoutEnum SelectedActionStatusFrameLayout { get; set; }
    public bool HighContrastModeActivated { get; set; }
    public bool TextToSpeech { get; set; }
}
