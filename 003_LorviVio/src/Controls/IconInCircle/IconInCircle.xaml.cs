/*
 * A reusable MAUI view that shows a Material outlined icon inside a circle. It exposes bindable
 * properties for the icon, a tap command, a focus flag, and icon and circle colors for the normal
 * and focused states. Each property is registered through one shared helper that always names this
 * view as the owner, and the plain C# properties read and write through those registrations.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Utilities;
using System.Windows.Input;

namespace LorviVio.Controls.IconInCircle;

public partial class IconInCircle : ContentView
{
	#region Other Bindable Properties

	/// <summary>
	/// Defaults to false. Its two-way default mode lets a change made inside the view flow back to
	/// a bound source.
	/// </summary>
	[BindableObjectProperty(typeof(bool))]
	public static readonly BindableProperty IsFocusedStateProperty = CreateBindableProperty<bool>(
		nameof(IsFocusedState),
		false,
		defaultBindingMode: BindingMode.TwoWay);

	#endregion

	#region Bindable Properties

	[BindableObjectProperty(typeof(MaterialOutlinedIcons))]
	public static readonly BindableProperty MaterialOutlinedIconProperty = CreateBindableProperty<MaterialOutlinedIcons>(
		nameof(MaterialOutlinedIcon),
		MaterialOutlinedIcons.SettingsRemote,
		defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// Defaults to null and binds one way, so the view never writes a command back to its source.
	/// </summary>
	[BindableObjectProperty(typeof(ICommand))]
	public static readonly BindableProperty IconTappedCommandProperty = CreateBindableProperty<ICommand>(
		nameof(IconTappedCommand),
		default,
		defaultBindingMode: BindingMode.OneWay);

	[BindableObjectProperty(typeof(Color))]
	public static readonly BindableProperty IconColorProperty = CreateBindableProperty<Color>(
		nameof(IconColor),
		Colors.White,
		defaultBindingMode: BindingMode.TwoWay);

	/// <summary>
	/// The resource lookup runs once, when the static fields are first initialized. A later change
	/// to that resource does not change this default.
	/// </summary>
	[BindableObjectProperty(typeof(Color))]
	public static readonly BindableProperty CircleColorProperty = CreateBindableProperty<Color>(
		nameof(CircleColor), 
		StaticResourceHelper.Get<Color>("Tertiary"),
		defaultBindingMode: BindingMode.TwoWay);

	[BindableObjectProperty(typeof(Color))]
	public static readonly BindableProperty FocusedIconColorProperty = CreateBindableProperty<Color>(
		nameof(FocusedIconColor),
		Colors.White,
		defaultBindingMode: BindingMode.TwoWay);

	[BindableObjectProperty(typeof(Color))]
	public static readonly BindableProperty FocusedCircleColorProperty = CreateBindableProperty<Color>(
		nameof(FocusedCircleColor),
		Colors.LightGray,
		defaultBindingMode: BindingMode.TwoWay);

	#region Wrappers

	/// <summary>
	/// Each wrapper's cast relies on the type passed to CreateBindableProperty matching the cast
	/// type.
	/// </summary>
	public bool IsFocusedState
	{
		get => (bool)GetValue(IsFocusedStateProperty);
		set => SetValue(IsFocusedStateProperty, value);
	}

	public MaterialOutlinedIcons MaterialOutlinedIcon
	{
		get => (MaterialOutlinedIcons)GetValue(MaterialOutlinedIconProperty);
		set => SetValue(MaterialOutlinedIconProperty, value);
	}

	public ICommand IconTappedCommand
	{
		get => (ICommand)GetValue(IconTappedCommandProperty);
		set => SetValue(IconTappedCommandProperty, value);
	}

	public Color IconColor
	{
		get => (Color)GetValue(IconColorProperty);
		set => SetValue(IconColorProperty, value);
	}

	public Color CircleColor
	{
		get => (Color)GetValue(CircleColorProperty);
		set => SetValue(CircleColorProperty, value);
	}

	public Color FocusedIconColor
	{
		get => (Color)GetValue(FocusedIconColorProperty);
		set => SetValue(FocusedIconColorProperty, value);
	}

	public Color FocusedCircleColor
	{
		get => (Color)GetValue(FocusedCircleColorProperty);
		set => SetValue(FocusedCircleColorProperty, value);
	}

	#endregion

	#endregion

	/// <summary>
	/// No field here passes a propertyChanged callback, so setting a value triggers no extra logic
	/// in this class.
	/// </summary>
	public static BindableProperty CreateBindableProperty<T>(
		string propertyName,
		T defaultValue,
		BindableProperty.BindingPropertyChangedDelegate? propertyChanged = null,
		BindingMode defaultBindingMode = BindingMode.TwoWay)
	{
		return BindableProperty.Create(
			propertyName,
			typeof(T),
			typeof(IconInCircle),
			defaultValue,
			defaultBindingMode: defaultBindingMode,
			propertyChanged: propertyChanged);
	}

	/// <summary>
	/// Builds the view tree declared in the paired XAML. Do this before using any named element
	/// from that markup.
	/// </summary>
	public IconInCircle()
	{
		InitializeComponent();
	}
}
