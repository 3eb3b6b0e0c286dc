using BoilerplateGenerator;
using Microsoft.Maui.Controls;
using LorviVio.Enums;

namespace LorviVio.Controls.FixedFontSizeEntry;

/// <summary>
/// Entry whose text size comes from a named size rather than the system font scale; on Android the
/// handler also clears the underline tint.
/// </summary>
public class FixedFontSizeEntry : Microsoft.Maui.Controls.Entry
{
    /// <summary>
    /// Hides Entry.FontSize with the enum, so a numeric FontSize cannot be set through this
    /// property.
    /// </summary>
    public FixedFontSizeEnum FontSize
    {
        get => (FixedFontSizeEnum)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    /// <summary>
    /// Determines if the font should be bold or not.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty FontBoldProperty =
        CreateBindableProperty<bool>("FontBold", false);

    /// <summary>
    /// Determines if the default settings should be overridden on different size screens.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty ForceFixedSizeProperty =
        CreateBindableProperty<bool>("ForceFixedSize", true);

    /// <summary>
    /// Determines if the font is bold or not.
    /// </summary>
    public bool FontBold
    {
        // Only stored; this class does not apply bold to the text.
        get => (bool)GetValue(FontBoldProperty);
        set => SetValue(FontBoldProperty, value);
    }

    /// <summary>
    /// Ignore the current font settings for the whole app and force the properties of this entry.
    /// </summary>
    public bool ForceFixedSize
    {
        // Defaults to true; handed to GetFontSize along with FontSize.
        get => (bool)GetValue(ForceFixedSizeProperty);
        set => SetValue(ForceFixedSizeProperty, value);
    }

    /// <summary>
    /// Must stay named "FontSize" to trigger the handler's appended mapping; the default is Medium.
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
        // Owner type is FixedFontSizeEntry, so properties made here belong to this entry class
        // only.
        return BindableProperty.Create(propertyName, typeof(T), typeof(FixedFontSizeEntry),
            defaultValue, defaultBindingMode, null, propertyChanged);
    }
}
