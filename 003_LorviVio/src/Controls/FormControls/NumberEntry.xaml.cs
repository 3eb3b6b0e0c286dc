/*
 * A numeric entry control built on BaseEntry that exposes bindable properties for focus, a country
 * code abbreviation and number pair, a command for changing that code, and keyboard visibility.
 * The focus and keyboard properties have change callbacks that cast the bindable back to
 * NumberEntry and post a focus or keyboard call on its Entry to the application dispatcher. Every
 * property is created through one generic helper that defaults to two-way binding; the command
 * property overrides this with one-way.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Core.Platform;

namespace LorviVio.Controls.FormControls;

[BoilerplateGenerator.BoilerplateGenerator]
public partial class NumberEntry : BaseEntry
{
    public NumberEntry()
    {
        this.InitializeComponent();
    }
    #region EntrySetFocus Property
    [BoilerplateGenerator.BindableObjectProperty(typeof(bool))]
	public static readonly BindableProperty EntrySetFocusProperty = CreateBindableProperty(propertyName: "EntrySetFocus", defaultValue: false, propertyChanged: EntryFocusChanged);

	static void EntryFocusChanged(BindableObject bindable, object oldValue, object newValue)
	{
		// Leaves focus untouched when there is no target or new value.
		if (newValue is null || bindable is null)
		{
			return;
		}
		NumberEntry control = (NumberEntry)bindable;
		bool isFocused = (bool)newValue;
		if (isFocused)
		{
			// Dispatch queues the Focus call on the UI thread instead of running it inside the
			// property setter.
			Application.Current.Dispatcher.Dispatch(() =>
			{
				control.Entry.Focus();
			});
		}
		else
		{
			Application.Current.Dispatcher.Dispatch(() =>
			{
				control.Entry.Unfocus();
			});
		}
	}
    #endregion

    #region EntrySelectedCountryCodeAbbreviation Property
    [BoilerplateGenerator.BindableObjectProperty(typeof(string))]
	public static readonly BindableProperty EntrySelectedCountryCodeAbbreviationProperty = CreateBindableProperty(propertyName: "EntrySelectedCountryCodeAbbreviation", defaultValue: "ZA");
    #endregion

    #region EntrySelectedCountryCodeNumeric Property
    [BoilerplateGenerator.BindableObjectProperty(typeof(string))]
	public static readonly BindableProperty EntrySelectedCountryCodeNumericProperty = CreateBindableProperty(propertyName: "EntrySelectedCountryCodeNumeric", defaultValue: "+27");
    #endregion

    #region ChangeCountryCodeCommand Property
    [BoilerplateGenerator.BindableObjectProperty(typeof(ICommand))]
	public static readonly BindableProperty ChangeCountryCodeCommandProperty = CreateBindableProperty<ICommand>(propertyName: "ChangeCountryCodeCommand", defaultValue: null, defaultBindingMode: BindingMode.OneWay);
    #endregion

    #region ForceShowAndHideKeyboard Property
    [BoilerplateGenerator.BindableObjectProperty(typeof(bool))]
	public static readonly BindableProperty ForceShowAndHideKeyboardProperty = CreateBindableProperty(propertyName: "ForceShowAndHideKeyboard", defaultValue: false, propertyChanged: ForceShowAndHideKeyboardChanged);
    static void ForceShowAndHideKeyboardChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue is null || bindable is null)
        {
            return;
        }
        NumberEntry control = (NumberEntry)bindable;
        bool value = (bool)newValue;
        if(value is true)
        {
            // ShowKeyboardAsync and HideKeyboardAsync come from the CommunityToolkit platform
            // extensions imported above.
            Application.Current.Dispatcher.Dispatch(() =>
            {
                control.Entry.ShowKeyboardAsync();
            });
        }
        else
        {
            Application.Current.Dispatcher.Dispatch(() =>
            {
                control.Entry.HideKeyboardAsync();
            });
        }
    }
    #endregion

    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
	{
	 // No validation or coercion is supplied, so any value of type T is stored as set.
	 return BindableProperty.Create(propertyName: propertyName,
	   returnType: typeof(T),
	   declaringType: typeof(NumberEntry),
	   defaultValue: defaultValue,
	   defaultBindingMode: defaultBindingMode,
	   validateValue: null,
	   propertyChanged: propertyChanged,
	   propertyChanging: null,
	   coerceValue: null,
	   defaultValueCreator: null);
    }
}
