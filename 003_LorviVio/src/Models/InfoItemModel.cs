using MauiIcons.Material.Outlined;

namespace LorviVio.Models;

/// <summary>
/// One row of an info frame: icon, label and value.
/// </summary>
public class InfoItemModel
{
    public MaterialOutlinedIcons Icon { get; set; }
    public string Description { get; set; }
    public string Value { get; set; }
}
