/*
 * A MAUI content view that shows an optional icon with a label and a value. All three are bindable
 * properties built through one shared helper, so each defaults to two-way binding and has no
 * change callback or validation.
 */
using MauiIcons.Material.Outlined;

namespace LorviVio.Controls.AccordionControls;
public partial class AccordionInfoItem : ContentView
{
    public AccordionInfoItem()
    {
        InitializeComponent();
    }

    [BoilerplateGenerator.BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty IconProperty = CreateBindableProperty<MaterialOutlinedIcons?>(nameof(Icon), default(MaterialOutlinedIcons?), null, BindingMode.TwoWay);
    public MaterialOutlinedIcons? Icon
    {
        get => (MaterialOutlinedIcons?)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    [BoilerplateGenerator.BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty LabelProperty = CreateBindableProperty<string>(nameof(Label), "", null, BindingMode.TwoWay);
    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    [BoilerplateGenerator.BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty ValueProperty = CreateBindableProperty<string>(nameof(Value), "", null, BindingMode.TwoWay);
    public string Value
    {
        get => (string)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }


    /// <summary>
    /// The declaring type is fixed to AccordionInfoItem, and no validation callback is passed. A
    /// propertyChanged delegate, when given, runs after the value changes.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = default, BindingMode defaultBindingMode = BindingMode.TwoWay)
    {
        return BindableProperty.Create(propertyName: propertyName, returnType: typeof(T), declaringType: typeof(AccordionInfoItem), defaultValue: defaultValue, defaultBindingMode: defaultBindingMode, validateValue: default, propertyChanged: propertyChanged);
    }
}
