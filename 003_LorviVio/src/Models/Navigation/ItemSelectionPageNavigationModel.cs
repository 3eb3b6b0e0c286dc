/*
 * Input for an item selection page; Title defaults to an empty string rather than null.
 */
using LorviVio.Enums;

namespace LorviVio.Models.Navigation;

public class ItemSelectionPageNavigationModel
{
    public string Title { get; set; } = "";
    public SelectionItemModel SelectedItem { get; set; }
    public List<SelectionItemModel> SelectableItems { get; set; }
}
