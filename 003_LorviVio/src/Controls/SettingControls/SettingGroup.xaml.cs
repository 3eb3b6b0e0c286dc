/*
 * Declares a settings group view that exposes its title, description, value and validity as
 * bindable properties with default values.
 */
using BoilerplateGenerator;

namespace LorviVio.Controls.SettingControls;

public partial class SettingGroup : ContentView
{
    public SettingGroup()
    {
        // Loads the view's XAML markup, which must happen before any named child element is used.
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TitleProperty = CreateBindableProperty<string>("Title", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty DescriptionProperty = CreateBindableProperty<string>("Description", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty ValueProperty = CreateBindableProperty<string>("Value", "");

    /// <summary>
    /// IsValid defaults to true, so a group reads as valid until something sets it false.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsValidProperty = CreateBindableProperty<bool>("IsValid", true);
}
