/*
 * Adds a bindable IconColor, black by default, to the search bar. It has no change callback, so
 * the color reaches the native icon only through the handler mapping registered under the same
 * "IconColor" name.
 */
namespace LorviVio.Controls.SearchBarFrame;


public class ThemedSearchBar : SearchBar
{
    [BoilerplateGenerator.BindableObjectProperty(typeof(Color))]
    public static readonly BindableProperty IconColorProperty = CreateBindableProperty<Color>("IconColor", Colors.Black);

    public Color IconColor
    {
        get => (Color)GetValue(IconColorProperty);
        set => SetValue(IconColorProperty, value);
    }

    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate? propertyChanged = default, BindingMode defaultBindingMode = BindingMode.TwoWay)
    {
        return BindableProperty.Create(propertyName, typeof(T), typeof(ThemedSearchBar), defaultValue, defaultBindingMode, default, propertyChanged);
    }
}
