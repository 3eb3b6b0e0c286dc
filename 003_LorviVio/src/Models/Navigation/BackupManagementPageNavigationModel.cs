namespace LorviVio.Models.Navigation;

public class BackupManagementPageNavigationModel
{
    /// <summary>
    /// True when a restored backup changed the appearance, so the settings page rebuilds.
    /// </summary>
    public bool SelectedAppearanceSettingChanged { get; set; }
}
