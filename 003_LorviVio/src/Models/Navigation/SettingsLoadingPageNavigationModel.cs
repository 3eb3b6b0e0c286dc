/*
 * Title and loading type passed to the settings loading page.
 */
namespace LorviVio.Models.Navigation;

internal class SettingsLoadingPageNavigationModel
{
    public string Title { get; set; }
    public SettingsLoadingType SettingsLoadingType { get; set; }
}
