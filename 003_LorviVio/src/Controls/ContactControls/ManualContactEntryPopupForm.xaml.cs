/*
 * Declares the bindable state of a MAUI popup view for entering a contact by hand: name, phone
 * number, numeric and abbreviated country code, two commands, two validity flags and an open flag,
 * which a page binds to while the constructor loads the XAML layout.
 */
using System.Windows.Input;
using BoilerplateGenerator;
using Microsoft.Maui.Controls;

namespace LorviVio.Controls.ContactControls;

public partial class ManualContactEntryPopupForm : ContentView
{
    /// <summary>
    /// The text properties default to an empty string, not null.
    /// </summary>
    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty UserNameProperty = CreateBindableProperty<string>("UserName", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty UserPhoneNumberProperty = CreateBindableProperty<string>("UserPhoneNumber", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty CountryCodeNumericProperty = CreateBindableProperty<string>("CountryCodeNumeric", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty CountryCodeAbbreviationProperty = CreateBindableProperty<string>("CountryCodeAbbreviation", "");

    /// <summary>
    /// Both commands default to null and bind OneWay, so the view only takes commands from its
    /// source and never writes one back.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty ChangeCountryCodeCommandProperty = CreateBindableProperty<ICommand>("ChangeCountryCodeCommand", null, defaultBindingMode: BindingMode.OneWay);
    
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty AddUserCommandProperty = CreateBindableProperty<ICommand>("AddUserCommand", null, defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Both validity flags start false, so entries count as invalid until something sets them.
    /// </summary>
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty NumberEntryIsValidProperty = CreateBindableProperty<bool>("NumberEntryIsValid", false);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty NameEntryIsValidProperty = CreateBindableProperty<bool>("NameEntryIsValid", false);

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsOpenProperty = CreateBindableProperty<bool>("IsOpen", false);

    public ManualContactEntryPopupForm()
    {
        InitializeComponent();
    }
}
