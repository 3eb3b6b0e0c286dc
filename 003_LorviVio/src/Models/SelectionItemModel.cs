namespace LorviVio.Models;

/// <summary>
/// One row of the item selection page. Id or SelectionValue tells the caller which item was picked.
/// </summary>
public class SelectionItemModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Selected { get; set; }
    public object SelectionValue { get; set; }
}
