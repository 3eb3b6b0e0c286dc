using BoilerplateGenerator;
using Microsoft.Maui.Controls;
using LorviVio.Enums;

namespace LorviVio.Controls.FixedFontSizeEditor;

/// <summary>
/// Editor that sizes text from a named size; unlike the entry, its handler leaves the background
/// tint alone.
/// </summary>
public class FixedFontSizeEditor : Microsoft.Maui.Controls.Editor
{
    /// <summary>
    /// Hides Editor.FontSize with the enum value, so XAML numbers are not accepted here.
    /// </summary>
    public FixedFontSizeEnum FontSize
    {
        get => (FixedFontSizeEnum)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }
        
    /// <summary>
    /// Determines if the default settings should be overridden on different size screens.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty ForceFixedSizeProperty =
        CreateBindableProperty<bool>("ForceFixedSize", true);

    /// <summary>
    /// Ignore the current font settings for the whole app and force the properties of this editor.
    /// </summary>
    public bool ForceFixedSize
    {
        // Defaults to true; combined with FontSize in GetFontSize when the handler maps the size.
        get => (bool)GetValue(ForceFixedSizeProperty);
        set => SetValue(ForceFixedSizeProperty, value);
    }

    /// <summary>
    /// Name must be "FontSize" to match the handler mapping key; the default is Medium.
    /// </summary>
    public static readonly BindableProperty FontSizeProperty =
        CreateBindableProperty<FixedFontSizeEnum>("FontSize", FixedFontSizeEnum.Medium);


    /// <summary>
    /// Create a new Maui BindableProperty.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="defaultValue">Default value for the property.</param>
    /// <param name="propertyChanged">Method that is called when the value of the property changes.</param>
    /// <param name="defaultBindingMode">Determine how the values of the property and links are synchronized.</param>
    /// <typeparam name="T">Type of the value of the property.</typeparam>
    /// <returns>BindableProperty</returns>
    public static BindableProperty CreateBindableProperty<T>(
        string propertyName,
        T defaultValue,
        BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
        BindingMode defaultBindingMode = BindingMode.OneWay)
    {
        // Registers each property with FixedFontSizeEditor as owner and OneWay binding unless
        // overridden.
        return BindableProperty.Create(propertyName, typeof(T), typeof(FixedFontSizeEditor),
            defaultValue, defaultBindingMode, null, propertyChanged);
    }
}
