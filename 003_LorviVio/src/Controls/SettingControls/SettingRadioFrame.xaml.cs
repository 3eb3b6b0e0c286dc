using BoilerplateGenerator;
using System.Windows.Input;

namespace LorviVio.Controls.SettingControls;

/// <summary>
/// One option of a single-choice setting: an image, a title and a radio mark. The frame does not
/// check itself; a tap runs OnTappedCommand and the owner sets IsChecked.
/// </summary>
public partial class SettingRadioFrame : ContentView
{
    public SettingRadioFrame()
    {
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty ImageUriProperty = CreateBindableProperty<string>("ImageUri", "");

    [BindableObjectProperty(typeof(double))]
    public static readonly BindableProperty ImageHeightRequestProperty = CreateBindableProperty<double>("ImageHeightRequest", 30d);

    /// <summary>
    /// Tints the image in the theme's text colour, for single-colour icons.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty TintImageProperty = CreateBindableProperty<bool>("TintImage", false);

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TitleProperty = CreateBindableProperty<string>("Title", "");

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsCheckedProperty = CreateBindableProperty<bool>("IsChecked", false);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty OnTappedCommandProperty = CreateBindableProperty<ICommand>("OnTappedCommand", null, defaultBindingMode: BindingMode.OneWay);
}
