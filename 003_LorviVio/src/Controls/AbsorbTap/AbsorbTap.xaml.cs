/*
 * Content view whose code-behind declares two bindable properties, Command and CommandParameter.
 * Each is backed by a static BindableProperty built through one shared factory method, and the CLR
 * properties read and write their values through GetValue and SetValue.
 */
using System.Windows.Input;
using BoilerplateGenerator;

namespace LorviVio.Controls.AbsorbTap;

public partial class AbsorbTap : ContentView
{
	public AbsorbTap()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Command defaults to null and binds two-way; CommandParameter keeps the factory's one-way
	/// default.
	/// </summary>
	[BindableObjectProperty(typeof(ICommand))]
	public static readonly BindableProperty CommandProperty = CreateBindableProperty<ICommand>("Command", null, null, BindingMode.TwoWay);

	public ICommand Command
	{
		get => (ICommand) GetValue(CommandProperty);
		set => SetValue(CommandProperty, value);
	}

	[BindableObjectProperty(typeof(object))]
	public static readonly BindableProperty CommandParameterProperty = CreateBindableProperty<object>("CommandParameter", null);

	public object CommandParameter
	{
		get => GetValue(CommandParameterProperty);
		set => SetValue(CommandParameterProperty, value);
	}

	/// <summary>
	/// Registers the property on AbsorbTap with return type T. The ! only silences the nullable
	/// warning when the default is null.
	/// </summary>
	public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue,
		BindableProperty.BindingPropertyChangedDelegate? propertyChanged = null, BindingMode defaultBindingMode = BindingMode.OneWay)
	{
		return BindableProperty.Create(
            propertyName: propertyName,
			declaringType: typeof(AbsorbTap),
			returnType: typeof(T),
            defaultBindingMode: defaultBindingMode,
			defaultValue: defaultValue!,
			propertyChanged: propertyChanged
					);
	}
}
