/*
 * A content view whose XAML markup supplies the layout, exposing one bindable property that
 * carries a settings menu item model, defaulting to an item with empty text, no icon and no search
 * tags.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Models;

namespace LorviVio.Controls.SettingControls;

public partial class SettingMenuFrame : ContentView
{
    /// <summary>
    /// Constructor - General
    /// </summary>
    public SettingMenuFrame()
    {
        InitializeComponent();		
    }
    
    #region Bindable Properties

    /// <summary>
    /// The default item is not flagged as a new setting, so bindings to that flag see false until a
    /// real item is assigned.
    /// </summary>
    [BindableObjectProperty(typeof(SettingsMenuItemModel))]
    public static readonly BindableProperty SettingsMenuItemProperty =
        CreateBindableProperty<SettingsMenuItemModel>("SettingsMenuItem", new SettingsMenuItemModel { Title = "", Description = "", Icon = null, IsNewSetting = false, SearchTags = [], AutomationID = "" });

    #endregion
}
