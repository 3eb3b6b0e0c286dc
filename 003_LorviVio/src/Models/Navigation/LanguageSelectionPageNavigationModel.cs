/*
 * Reports back whether the selected language was changed.
 */
namespace LorviVio.Models.Navigation;

internal class LanguageSelectionPageNavigationModel
{
    public bool SelectedLanguageChanged { get; set; }
}
