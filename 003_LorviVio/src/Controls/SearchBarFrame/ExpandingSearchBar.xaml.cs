/*
 * A content view that exposes search text, placeholder text, a text-changed command, an expanded
 * flag, a vertical offset and a custom margin as bindable properties. Every property is registered
 * through one helper that fixes the owner type and, unless told otherwise, uses two-way binding.
 * Changing IsExpanded runs a static handler that writes TranslateY, so the offset follows the
 * flag.
 */
using System.Windows.Input;
using BoilerplateGenerator;
using LorviVio.Controls.Animation;

namespace LorviVio.Controls.SearchBarFrame;

public partial class ExpandingSearchBar : ContentView
{
    public ExpandingSearchBar()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The value type comes from T and the owner is always ExpandingSearchBar, so IsExpanded,
	/// TranslateY and CustomMargin, which pass no mode, bind two-way.
	/// </summary>
	public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue,
			BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
			BindingMode defaultBindingMode = BindingMode.TwoWay)
	{
		return BindableProperty.Create(propertyName, typeof(T), typeof(ExpandingSearchBar), defaultValue,
				defaultBindingMode, propertyChanged: propertyChanged);
	}
    
	#region Text

	[BindableObjectProperty(typeof(string))]
	public static readonly BindableProperty TextProperty =
			CreateBindableProperty(nameof(Text), "", defaultBindingMode: BindingMode.TwoWay);

	public string Text
	{
		get => (string)GetValue(TextProperty);
		set => SetValue(TextProperty, value);
	}

	#endregion

	#region Placeholder

	[BindableObjectProperty(typeof(string))]
	public static readonly BindableProperty PlaceholderProperty =
			CreateBindableProperty(nameof(Placeholder), "", defaultBindingMode: BindingMode.TwoWay);

	public string Placeholder
	{
		get => (string)GetValue(PlaceholderProperty);
		set => SetValue(PlaceholderProperty, value);
	}

	#endregion

	#region TextChangedCommand

	[BindableObjectProperty(typeof(ICommand))]
	public static readonly BindableProperty TextChangedCommandProperty =
			CreateBindableProperty<ICommand>(nameof(TextChangedCommand), null, defaultBindingMode: BindingMode.OneWay);

	public ICommand TextChangedCommand
	{
		get => (ICommand)GetValue(TextChangedCommandProperty);
		set => SetValue(TextChangedCommandProperty, value);
	}

	#endregion

	#region IsExpanded

	[BindableObjectProperty(typeof(bool))]
	public static readonly BindableProperty IsExpandedProperty =
			CreateBindableProperty(nameof(IsExpanded), false, IsExpandedChangedHandler);

	public bool IsExpanded
	{
		get => (bool)GetValue(IsExpandedProperty);
		set => SetValue(IsExpandedProperty, value);
	}

	#endregion

	#region TranslateY

	[BindableObjectProperty(typeof(int))]
	public static readonly BindableProperty TranslateYProperty =
			CreateBindableProperty(nameof(TranslateY), 0);

	public int TranslateY
	{
		get => (int)GetValue(TranslateYProperty);
		set => SetValue(TranslateYProperty, value);
	}

	private static void IsExpandedChangedHandler(BindableObject bindable, object oldValue, object newValue)
	{
		// Returns without changes if the object is not this control or the new value is not a
		// bool.
		if (bindable is not ExpandingSearchBar expandingSearchBar)
		{
			return;
		}

		if (newValue is not bool isExpanded)
		{
			return;
		}

		// For example, IsExpanded true gives a TranslateY of 20 and false gives 0, and either one
		// replaces any value set on TranslateY directly.
		expandingSearchBar.TranslateY = isExpanded ? 20 : 0;
	}

	#endregion

	#region CustomMargin

	[BindableObjectProperty(typeof(Thickness))]
	public static readonly BindableProperty CustomMarginProperty =
			CreateBindableProperty(nameof(CustomMargin), new Thickness());

	public Thickness CustomMargin
	{
		get => (Thickness)GetValue(CustomMarginProperty);
		set => SetValue(CustomMarginProperty, value);
	}

    #endregion
}
