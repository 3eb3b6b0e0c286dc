/*
 * Defines a settings row view that exposes its on/off state, title, description, optional icon and
 * validity as bindable properties, so a page can set or bind each one from XAML.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using Microsoft.Maui.Controls;
using LorviVio.Enums;
using LorviVio.Helpers;
using Syncfusion.Maui.Buttons;

namespace LorviVio.Controls.SettingControls;

public partial class SettingToggleFrame : ContentView {

    /// <summary>
    /// InitializeComponent builds the XAML-defined visual tree, so it must run before any named
    /// element is touched.
    /// </summary>
    public SettingToggleFrame(){
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsOnProperty =
        CreateBindableProperty<bool>(propertyName: nameof(IsOn), defaultValue: false);

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TitleProperty =
        CreateBindableProperty<string>(propertyName: nameof(Title), defaultValue: "");
    
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty DescriptionProperty =
        CreateBindableProperty<string>(propertyName: nameof(Description), defaultValue: "");
    
    [BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty IconProperty =
        CreateBindableProperty<MaterialOutlinedIcons?>(propertyName: nameof(Icon), defaultValue: null);
    
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsValidProperty =
        CreateBindableProperty<bool>(propertyName: nameof(IsValid), defaultValue: true);
}
