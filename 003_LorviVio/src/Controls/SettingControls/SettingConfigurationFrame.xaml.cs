/*
 * Defines a settings frame control that exposes a title, an optional outlined Material icon, a
 * command, and validity and tap-lock flags as bindable properties, with its content built from
 * XAML in the constructor.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;

namespace LorviVio.Controls.SettingControls;

public partial class SettingConfigurationFrame : ContentView
{
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TitleProperty = CreateBindableProperty(nameof(Title), "");

    [BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty IconProperty = CreateBindableProperty<MaterialOutlinedIcons?>(nameof(Icon), null);

    [BindableObjectProperty(typeof(System.Windows.Input.ICommand))]
    public static readonly BindableProperty CommandProperty = CreateBindableProperty<System.Windows.Input.ICommand?>(nameof(Command), null, null, Microsoft.Maui.Controls.BindingMode.OneWay);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsValidProperty = CreateBindableProperty(nameof(IsValid), true);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsTapLockedProperty = CreateBindableProperty(nameof(IsTapLocked), false);
    public SettingConfigurationFrame()
    {
        // Loads the XAML-declared content of this partial class.
        InitializeComponent();
    }
}
