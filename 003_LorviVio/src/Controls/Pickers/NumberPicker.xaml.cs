/*
 * Declares a picker control with two two-way bindable properties, a selected index and a list of
 * integers. Both are registered through a local helper that makes NumberPicker their owner type.
 * The constructor only loads the XAML-defined layout.
 */
using System.Collections.ObjectModel;
using BoilerplateGenerator;

namespace LorviVio.Controls.Pickers;

public partial class NumberPicker
{
    public NumberPicker()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Defaults to 1 and binds both ways, so a bound view model both supplies the index and
    /// receives changes to it.
    /// </summary>
    [BindableObjectProperty(typeof(int))]
    public static readonly BindableProperty PickerSelectedIndexProperty = CreateBindableProperty<int>(
        nameof(PickerSelectedIndex), 1, defaultBindingMode: BindingMode.TwoWay);

    public int PickerSelectedIndex
    {
        get => (int)GetValue(PickerSelectedIndexProperty);
        set => SetValue(PickerSelectedIndexProperty, value);
    }
    
    /// <summary>
    /// Enumerable.Range(1, 100) yields the values 1 through 100. The collection is built once, when
    /// the static field initializes, so every picker that never sets this property reads that same
    /// instance.
    /// </summary>
    [BindableObjectProperty(typeof(ObservableCollection<int>))]
    public static readonly BindableProperty PickerItemSourceProperty = CreateBindableProperty<ObservableCollection<int>>(
        nameof(PickerItemSource), defaultValue: new ObservableCollection<int>(Enumerable.Range(start: 1, 100)), 
        defaultBindingMode: BindingMode.TwoWay);

    public ObservableCollection<int> PickerItemSource
    {
        get => (ObservableCollection<int>)GetValue(PickerItemSourceProperty);
        set => SetValue(PickerItemSourceProperty, value);
    }
    
    /// <summary>
    /// Registers a property of type T owned by NumberPicker. When no callback is passed, a change
    /// to the value runs no extra handler.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
    {
        return BindableProperty.Create(propertyName, typeof(T), typeof(NumberPicker), defaultValue: defaultValue, defaultBindingMode: defaultBindingMode, propertyChanged: propertyChanged);
    }
}
