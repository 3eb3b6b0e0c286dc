using System;
using BoilerplateGenerator;
using LorviVio.Enums;

namespace LorviVio.Controls.FixedFontSizeLabel;

/// <summary>
/// Fixed font size label. Label that overrides font size setting.
/// </summary>
public class FixedFontSizeLabel : Microsoft.Maui.Controls.Label
{
    /// <summary>
    /// Font size
    /// </summary>
    public FixedFontSizeEnum FontSize
    {
        // FontSize hides Label.FontSize with the enum value, so XAML setting FontSize on this
        // control sets the size name, not a number.
        get => (FixedFontSizeEnum)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    /// <summary>
    /// Determines if the font should be bold or not.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly Microsoft.Maui.Controls.BindableProperty FontBoldProperty =
        CreateBindableProperty<bool>("FontBold", false);

    /// <summary>
    /// Determines that the default settings should be overridden on different size screens.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly Microsoft.Maui.Controls.BindableProperty ForceFixedSizeProperty =
        CreateBindableProperty<bool>("ForceFixedSize", true);

    /// <summary>
    /// Determines if the font is bold or not.
    /// </summary>
    public bool FontBold
    {
        // Bold flag is stored here only; nothing in this class applies it to the text.
        get => (bool)GetValue(FontBoldProperty);
        set => SetValue(FontBoldProperty, value);
    }

    /// <summary>
    /// Ignore the current font settings for the whole app and force the properties of this label.
    /// </summary>
    public bool ForceFixedSize
    {
        // Passed with FontSize to FixedFontSize.GetFontSize; defaults to true so the fixed size
        // applies unless turned off.
        get => (bool)GetValue(ForceFixedSizeProperty);
        set => SetValue(ForceFixedSizeProperty, value);
    }

    /// <summary>
    /// The name "FontSize" must match the mapper key the Android handler appends to, or size
    /// changes never reach MapTextSize. Default is Medium.
    /// </summary>
    public static readonly Microsoft.Maui.Controls.BindableProperty FontSizeProperty =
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
    public static Microsoft.Maui.Controls.BindableProperty CreateBindableProperty<T>(
        string propertyName,
        T defaultValue,
        Microsoft.Maui.Controls.BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
        Microsoft.Maui.Controls.BindingMode defaultBindingMode = Microsoft.Maui.Controls.BindingMode.OneWay)
    {
        // Every property is registered with FixedFontSizeLabel as owner, so this helper only suits
        // properties declared on this class. Binding defaults to OneWay.
        return Microsoft.Maui.Controls.BindableProperty.Create(propertyName, typeof(T), typeof(FixedFontSizeLabel),
            defaultValue, defaultBindingMode, null, propertyChanged);
    }
}
