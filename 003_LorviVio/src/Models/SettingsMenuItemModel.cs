using System.Windows.Input;
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using Prism.Mvvm;

namespace LorviVio.Models;

/// <summary>
/// One entry of a settings menu. SearchTags are matched by the settings search; an item is shown
/// unless IsVisible is set false.
/// </summary>
public partial class SettingsMenuItemModel : BindableBase
{
    public string Title { get; set; }
    public string Description { get; set; }
    public MaterialOutlinedIcons? Icon { get; set; }
    public bool IsNewSetting { get; set; }
    public bool IsVisible { get; set; } = true;
    public List<string> SearchTags { get; set; }
    public ICommand OnTappedCommand { get; set; }
    public string AutomationID { get; set; }
    [PrismProperty] private string _selectedSettingsText;
}
