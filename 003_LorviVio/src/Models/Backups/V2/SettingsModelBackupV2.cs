/*
 * Extends the first-version settings with three nullable options, so an unset option stays null
 * rather than taking a default.
 */
using LorviVio.Enums;
using LorviVio.Models.Backups.V1;

namespace LorviVio.Models.Backups.V2;

public class SettingsModelBackupV2 : SettingsModelBackupV1
{
    public ActionStatusFrameLayoutEnum? SelectedActionStatusFrameLayout { get; set; }
    public bool? HighContrastModeActivated { get; set; }
    public bool? WidgetTextToSpeechActivated { get; set; }
    
}
