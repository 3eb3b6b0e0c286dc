/*
 * A reusable MAUI view that exposes a command, an operator model and a compact-layout flag as
 * bindable properties, so its XAML content and its parent page can bind to them. Each property is
 * registered once in static fields through the shared helper at the bottom, and its CLR wrapper
 * reads and writes the stored value with GetValue and SetValue.
 */
using System.Windows.Input;
using BoilerplateGenerator;
using LorviVio.Models;

namespace LorviVio.Controls.DeviceFrame;

public partial class DeviceFrame : ContentView
{
	[BindableObjectProperty(typeof(ICommand))] 
	public static readonly BindableProperty CommandProperty = CreateBindableProperty<ICommand>("Command", null, null, BindingMode.TwoWay);
	
	[BindableObjectProperty(typeof(OperatorModel))] 
	public static readonly BindableProperty DeviceProperty = CreateBindableProperty<OperatorModel>("Device", new OperatorModel
		{ Name = "", Description = "", ImageUri = "", IsSharedDevice = false });
	
	[BindableObjectProperty(typeof(bool))] 
	public static readonly BindableProperty IsCompactLayoutProperty = CreateBindableProperty<bool>("IsCompactLayout", false);

    public DeviceFrame()
    {
        // Builds the visual tree declared in the matching XAML file.
        InitializeComponent();
    }
	
    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public OperatorModel Device
    {
        get => (OperatorModel)GetValue(DeviceProperty);
        set => SetValue(DeviceProperty, value);
    }

    public bool IsCompactLayout
    {
        get => (bool)GetValue(IsCompactLayoutProperty);
        set => SetValue(IsCompactLayoutProperty, value);
    }

    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue,
        BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
        BindingMode defaultBindingMode = BindingMode.OneWay)
    {
        // Registers the property with DeviceFrame as its owner; no change callback is passed by
        // any of the three calls above.
        return BindableProperty.Create(propertyName, typeof(T), typeof(DeviceFrame), defaultValue, defaultBindingMode,
            propertyChanged: propertyChanged);
    }
}
