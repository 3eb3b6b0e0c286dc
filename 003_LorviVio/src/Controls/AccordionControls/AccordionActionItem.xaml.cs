/*
 * Defines a bindable view for one accordion action row, holding an optional Material outlined
 * icon, a label, a command with its parameter and a warning flag. Each value is registered once as
 * a static BindableProperty through the shared CreateBindableProperty helper. Each CLR property
 * reads and writes through GetValue and SetValue, so bindings and direct assignment share one
 * store.
 */
using System.Windows.Input;
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Enums;
namespace LorviVio.Controls.AccordionControls;

public partial class AccordionActionItem : ContentView
{
    public AccordionActionItem()
    {
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty IconProperty = CreateBindableProperty<MaterialOutlinedIcons?>("Icon", null, null, BindingMode.OneWay);

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty LabelProperty = CreateBindableProperty<string>("Label", "", null, BindingMode.OneWay);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty CommandProperty = CreateBindableProperty<ICommand>("Command", null, null, BindingMode.TwoWay);

    [BindableObjectProperty(typeof(object))]
    public static readonly BindableProperty CommandParameterProperty = CreateBindableProperty<object>("CommandParameter", null, null, BindingMode.OneWay);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsWarningProperty = CreateBindableProperty<bool>("IsWarning", false, null, BindingMode.OneWay);

    /// <summary>
    /// Registers a property of type T declared on this class. For example,
    /// CreateBindableProperty&lt;bool&gt;("IsWarning", false) gives a bool defaulting to false. No
    /// validation or coercion callback is passed.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.OneWay)
    {
        return BindableProperty.Create(propertyName, typeof(T), typeof(AccordionActionItem), defaultValue, defaultBindingMode, null, propertyChanged, null, null, null);
    }

    public MaterialOutlinedIcons? Icon
    {
        // The cast targets the nullable enum so the null default reads back as null.
        get => (MaterialOutlinedIcons?)GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    public bool IsWarning
    {
        get => (bool)GetValue(IsWarningProperty);
        set => SetValue(IsWarningProperty, value);
    }
}
