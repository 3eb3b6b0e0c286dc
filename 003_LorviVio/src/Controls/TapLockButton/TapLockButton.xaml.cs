/*
 * Declares a reusable button control whose state is held in bindable properties. Each property
 * pairs a static BindableProperty, built through CreateBindableProperty, with a CLR wrapper that
 * reads and writes it through GetValue and SetValue. No property here passes a change callback, so
 * setting a value runs no code in this class.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Enums;
using System.Windows.Input;

namespace LorviVio.Controls.TapLockButton;

public partial class TapLockButton : ContentView
{
    public TapLockButton()
    {
        // Builds the visual tree from the paired XAML, so it must run before any child elements
        // are used.
        InitializeComponent();
    }
    
    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsTapLockedProperty = CreateBindableProperty<bool>(nameof(IsTapLocked), false);
    public bool IsTapLocked
    {
        get { return (bool)GetValue(IsTapLockedProperty); }
        set { SetValue(IsTapLockedProperty, value); }
    }


    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsEnabledProperty = CreateBindableProperty<bool>(nameof(IsEnabled), true, defaultBindingMode: BindingMode.OneWay);
    public bool IsEnabled
    {
        get { return (bool)GetValue(IsEnabledProperty); }
        set { SetValue(IsEnabledProperty, value); }
    }

    [BindableObjectProperty(typeof(MaterialOutlinedIcons?))]
    public static readonly BindableProperty IconProperty = CreateBindableProperty<MaterialOutlinedIcons?>(nameof(Icon), null);
    public MaterialOutlinedIcons? Icon
    {
        get { return (MaterialOutlinedIcons?)GetValue(IconProperty); }
        set { SetValue(IconProperty, value); }
    }

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty TextProperty = CreateBindableProperty<string>(nameof(Text), "");
    public string Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty ImageUriProperty = CreateBindableProperty<string>(nameof(ImageUri), null);
    public string ImageUri
    {
        get { return (string)GetValue(ImageUriProperty); }
        set { SetValue(ImageUriProperty, value); }
    }

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty SetFocusProperty = CreateBindableProperty<bool>(nameof(SetFocus), false);
    public bool SetFocus
    {
        get { return (bool)GetValue(SetFocusProperty); }
        set { SetValue(SetFocusProperty, value); }
    }

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty CommandProperty = CreateBindableProperty<ICommand>(nameof(Command), null, defaultBindingMode: BindingMode.OneWay);
    public ICommand Command
    {
        get { return (ICommand)GetValue(CommandProperty); }
        set { SetValue(CommandProperty, value); }
    }

    [BindableObjectProperty(typeof(ButtonTypeEnum))]
    public static readonly BindableProperty ButtonTypeProperty = CreateBindableProperty<ButtonTypeEnum>(nameof(ButtonType), ButtonTypeEnum.Primary);
    public ButtonTypeEnum ButtonType
    {
        get { return (ButtonTypeEnum)GetValue(ButtonTypeProperty); }
        set { SetValue(ButtonTypeProperty, value); }
    }

    [BindableObjectProperty(typeof(object))]
    public static readonly BindableProperty CommandParameterProperty = CreateBindableProperty<object>(nameof(CommandParameter), null);
    public object CommandParameter
    {
        // No cast is needed because the declared type is object.
        get { return GetValue(CommandParameterProperty); }
        set { SetValue(CommandParameterProperty, value); }
    }

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsButtonVisibleProperty = CreateBindableProperty<bool>(nameof(IsButtonVisible), true);
    public bool IsButtonVisible
    {
        get { return (bool)GetValue(IsButtonVisibleProperty); }
        set { SetValue(IsButtonVisibleProperty, value); }
    }

    /// <summary>
    /// Registers every property with TapLockButton as the owner. The binding mode defaults to
    /// TwoWay unless a caller overrides it, and the propertyChanged callback defaults to null.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
    {
        return BindableProperty.Create(
            propertyName: propertyName,
            returnType: typeof(T),
            declaringType: typeof(TapLockButton),
            defaultValue: defaultValue,
            defaultBindingMode: defaultBindingMode,
            propertyChanged: propertyChanged);
    }
}
