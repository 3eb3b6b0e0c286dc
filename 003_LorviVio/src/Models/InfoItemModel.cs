using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using Prism.Mvvm;

namespace LorviVio.Models;

/// <summary>
/// One row of an info frame: icon, label and value.
/// </summary>
public partial class InfoItemModel : BindableBase
{
    public MaterialOutlinedIcons Icon { get; set; }
    public string Description { get; set; }
    [PrismProperty] private string _value;
}
