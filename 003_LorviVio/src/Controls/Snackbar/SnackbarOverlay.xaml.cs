/*
 * A content view that fades itself in to half opacity while IsOpen is true, and fades out and
 * hides itself when IsOpen becomes false. Changes to IsOpen go through IsOpenChanged to Open or
 * Close, and Close writes IsOpen back to false once its fade finishes.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace LorviVio.Controls.Snackbar;

public partial class SnackbarOverlay : ContentView
{
	#region Bindable Properties
	[BoilerplateGenerator.BindableObjectProperty(typeof(string))]
	public static readonly BindableProperty TitleProperty
			= CreateBindableProperty(nameof(Title), defaultValue: "");

	[BoilerplateGenerator.BindableObjectProperty(typeof(ICommand))]
	public static readonly BindableProperty CloseSnackbarCommandProperty
			= CreateBindableProperty<ICommand>(nameof(CloseSnackbarCommand), defaultValue: null, defaultBindingMode: BindingMode.OneWay);

	[BoilerplateGenerator.BindableObjectProperty(typeof(bool))]
	public static readonly BindableProperty IsOpenProperty
			= CreateBindableProperty(nameof(IsOpen), defaultValue: false,
				propertyChanged: IsOpenChanged);

	/// <summary>
	/// Length in milliseconds for both fades.
	/// </summary>
	private const int AnimationDuration = 350;

	public string Title
	{
		get => (string)GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	public ICommand CloseSnackbarCommand
	{
		get => (ICommand)GetValue(CloseSnackbarCommandProperty);
		set => SetValue(CloseSnackbarCommandProperty, value);
	}

	public bool IsOpen
	{
		get => (bool)GetValue(IsOpenProperty);
		set => SetValue(IsOpenProperty, value);
	}

	/// <summary>
	/// Binding mode defaults to TwoWay, so Title and IsOpen write back to their sources, which lets
	/// Close report a dismissal to a bound IsOpen.
	/// </summary>
	public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue,
		BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
		BindingMode defaultBindingMode = BindingMode.TwoWay)
			=> BindableProperty.Create(propertyName, typeof(T), typeof(SnackbarOverlay), defaultValue,
				defaultBindingMode, propertyChanged: propertyChanged);
	#endregion
	public SnackbarOverlay()
	{
		InitializeComponent();

		// Starts hidden: the fade runs from the default opacity before IsVisible is cleared.
		Close();
	}

	static void IsOpenChanged(BindableObject bindable, object oldValue, object newValue)
	{
		var popup = bindable as SnackbarOverlay;

		if (popup is null)
			return;

		if (!popup.IsOpen)
		{
			popup.Close();
		}
		else
		{
			popup.Open();
		}

	}

	public async void Close()
	{
		// FadeTo yields true when a later fade (such as Open) took over this one.
		if (await this.FadeTo(0, AnimationDuration, Easing.Linear))
			return;

		// Skipped when the fade was interrupted, so a reopened overlay stays visible.
		IsOpen = IsVisible = false;
	}


	public void Open()
	{
		// Made visible first so the fade-in can be seen; the fade is not awaited.
		IsVisible = true;

		this.FadeTo(0.5, AnimationDuration, Easing.Linear);
	}
}
