/*
 * Backs a XAML device-frame control with two bindable properties, a two-way Command and a one-way
 * Device model, both registered through one shared helper. The constructor then loads the XAML
 * markup.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.ApplicationModel;
using LorviVio.Models;
using LorviVio.Enums;

namespace LorviVio.Controls.DeviceFrame;

public partial class DemoDeviceFrame
{

    #region "BindableProperties"
    [BoilerplateGenerator.BindableObjectProperty(typeof(System.Windows.Input.ICommand))]
    public static readonly BindableProperty CommandProperty = CreateBindableProperty<System.Windows.Input.ICommand>(
        propertyName: nameof(Command),
        defaultValue: null,
        propertyChanged: null,
        defaultBindingMode: BindingMode.TwoWay);

    public System.Windows.Input.ICommand Command
    {
        get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }
    [BoilerplateGenerator.BindableObjectProperty(typeof(DemoDeviceModel))]
    public static readonly BindableProperty DeviceProperty = CreateBindableProperty<DemoDeviceModel>(
        propertyName: nameof(Device),
        defaultValue: new DemoDeviceModel { Name = "", Product= ProductsEnum.UnknownDx, Image = "", Description = "" },
        propertyChanged: null,
        defaultBindingMode: BindingMode.OneWay);

    public DemoDeviceModel Device
    {
        get => (DemoDeviceModel)GetValue(DeviceProperty);
        set => SetValue(DeviceProperty, value);
    }
    #endregion BindableProperties


    /// <summary>
    /// Always registers DemoDeviceFrame as the declaring type, so this helper suits only properties
    /// of this control.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(
        string propertyName,
        T defaultValue,
        BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
        BindingMode defaultBindingMode = BindingMode.OneWay
    )
    {
        // The positional nulls leave out validation, property-changing, coercion and a
        // per-instance default creator.
        return BindableProperty.Create(
            propertyName,
            typeof(T),
            typeof(DemoDeviceFrame),
            defaultValue,
            defaultBindingMode,
            null,
            propertyChanged,
            null,
            null,
            null
        );
    }


    public DemoDeviceFrame()
    {
        // Builds the children declared in XAML; named elements are usable only after this call.
        InitializeComponent();
    }
}
