namespace LorviVio.Models.Navigation;

public class AppearanceSelectionPageNavigationModel
{
    /// <summary>
    /// True when the appearance was changed, so the settings page rebuilds.
    /// </summary>
    public bool SelectedAppearanceSettingChanged { get; set; }
}
