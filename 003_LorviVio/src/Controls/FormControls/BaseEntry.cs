using BoilerplateGenerator;
using System.Windows.Input;

namespace LorviVio.Controls.FormControls;

/// <summary>
/// Base of the form entries (EmailEntry, NameEntry, NumberEntry): the properties their XAML binds
/// through x:Reference This. Each entry lays itself out in its own XAML.
/// </summary>
public partial class BaseEntry : ContentView
{
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty EntryLabelProperty = CreateBindableProperty<string>("EntryLabel", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty EntryTextProperty = CreateBindableProperty<string>("EntryText", "");

    /// <summary>
    /// Written by the entry's validation behaviour. Null until the text is first validated, so the
    /// red border shows only for a checked, invalid value.
    /// </summary>
    [BindableObjectProperty(typeof(bool?))]
    public static readonly BindableProperty EntryIsValidProperty = CreateBindableProperty<bool?>("EntryIsValid", null);

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty EntryPlaceholderTextProperty = CreateBindableProperty<string>("EntryPlaceholderText", "");

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty EntryCompletedCommandProperty = CreateBindableProperty<ICommand>("EntryCompletedCommand", null, defaultBindingMode: BindingMode.OneWay);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsEntryEnabledProperty = CreateBindableProperty<bool>("IsEntryEnabled", true);

    /// <summary>
    /// Declared here rather than generated, so the entries that derive from this class use it
    /// for their own properties too.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay) =>
        BindableProperty.Create(propertyName, typeof(T), typeof(BaseEntry), defaultValue, defaultBindingMode, propertyChanged: propertyChanged);
}
