/*
 * Carries back the single item chosen on the selection page.
 */
namespace LorviVio.Models.Navigation;

public class ItemSelectionPageReturnNavigationModel
{
    public SelectionItemModel SelectedItem { get; set; }
}
