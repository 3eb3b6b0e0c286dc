/*
 * Wraps a PinEntry in a bindable PIN input. Text changes go out through ValueChangedCommand, and
 * through DoneCommand once four characters are entered. IsInvalid and SetFocus come in and restyle
 * or focus the entry on the dispatcher. Tapping the view refocuses the entry and, on Android,
 * shows the keyboard through an IKeyboardService resolved from the Prism container.
 */
using LorviVio.Interfaces;
using LorviVio.Utilities;
using Prism.Ioc;
using System.Windows.Input;
using Color = Microsoft.Maui.Graphics.Color;

namespace LorviVio.Controls.PinStepper;

public partial class PinStepper : ContentView
{
    [BoilerplateGenerator.BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty PinTextProperty = CreateBindableProperty<string>("PinText", string.Empty, PinTextChanged);

    [BoilerplateGenerator.BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty SetFocusProperty = CreateBindableProperty<bool>("SetFocus", false, SetFocusChanged);

    [BoilerplateGenerator.BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty IsInvalidProperty = CreateBindableProperty<bool>("IsInvalid", false, IsInvalidChanged);

    [BoilerplateGenerator.BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty DoneCommandProperty = CreateBindableProperty<ICommand>("DoneCommand", default, default, BindingMode.OneWay);

    [BoilerplateGenerator.BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty ValueChangedCommandProperty = CreateBindableProperty<ICommand>("ValueChangedCommand", default, default, BindingMode.OneWay);

    public string PinText
    {
        get => (string)GetValue(PinTextProperty);
        set => SetValue(PinTextProperty, value);
    }

    public bool SetFocus
    {
        get => (bool)GetValue(SetFocusProperty);
        set => SetValue(SetFocusProperty, value);
    }

    public bool IsInvalid
    {
        get => (bool)GetValue(IsInvalidProperty);
        set => SetValue(IsInvalidProperty, value);
    }

    public ICommand DoneCommand
    {
        get => (ICommand)GetValue(DoneCommandProperty);
        set => SetValue(DoneCommandProperty, value);
    }

    public ICommand ValueChangedCommand
    {
        get => (ICommand)GetValue(ValueChangedCommandProperty);
        set => SetValue(ValueChangedCommandProperty, value);
    }

    /// <summary>
    /// Registers a property of type T owned by PinStepper; the mode defaults to TwoWay, so PinText,
    /// SetFocus and IsInvalid all bind TwoWay.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate? propertyChanged = default, BindingMode defaultBindingMode = BindingMode.TwoWay)
    {
        return BindableProperty.Create(propertyName, typeof(T), typeof(PinStepper), defaultValue, defaultBindingMode, default, propertyChanged);
    }

    public PinStepper()
    {
        InitializeComponent();
    }

    static void PinTextChanged(BindableObject bindable, object oldValue, object? newValue)
    {
        // A null value is ignored, so neither command runs for it.
        if (newValue == null || bindable == null)
            return;

        var control = (PinStepper)bindable;
        if (newValue is not string newVal)
            return;

        // Every non-null change is reported first, partial PINs included, and Done fires only at
        // exactly four characters: "123" runs only ValueChangedCommand, "1234" runs both, and a
        // fifth character does not run DoneCommand again.
        control.ValueChangedCommand?.Execute(newVal);
        if (newVal.Length == 4)
            control.DoneCommand?.Execute(null);
    }

    static void IsInvalidChanged(BindableObject bindable, object? oldValue, object newValue)
    {
        if (newValue == null || bindable == null)
            return;

        var control = (PinStepper)bindable;
        if ((bool)newValue)
        {
            // Styling is queued on the dispatcher so the PinEntry is changed on the UI thread; the
            // ! assumes an Application exists, whereas SetFocusChanged skips when none does.
            Application.Current!.Dispatcher.Dispatch(() =>
            {
                // An invalid PIN refocuses the box and switches the border and text to the invalid
                // colors.
                control.PinEntry.FocusBox();
                control.PinEntry.BoxBorderColor = Color.FromArgb("#B42318");
                control.PinEntry.Color = Color.FromArgb("#B42318");
                control.PinEntry.BoxFocusColor = Colors.Black;
            });
        }
        else
        {
            // Clearing the flag restores the normal colors but, unlike the invalid branch, leaves
            // focus as it is.
            Application.Current!.Dispatcher.Dispatch(() =>
            {
                control.PinEntry.BoxBorderColor = Color.FromArgb("#82C341");
                control.PinEntry.Color = Color.FromArgb("#82C341");
                control.PinEntry.BoxFocusColor = Color.FromArgb("#5c8400");
            });
        }
    }

    static void SetFocusChanged(BindableObject bindable, object? oldValue, object newValue)
    {
        if (newValue == null || bindable == null)
            return;

        var control = (PinStepper)bindable;
        // True queues FocusBox and false queues Unfocus; nothing happens if Application.Current is
        // null.
        if ((bool)newValue)
        {
            Application.Current?.Dispatcher.Dispatch(control.PinEntry.FocusBox);
        }
        else
        {
            Application.Current?.Dispatcher.Dispatch(control.PinEntry.Unfocus);
        }
    }

    void OtpOnTappedHandler(object sender, TappedEventArgs e)
    {
        // Focus is queued rather than set directly; only Android also asks the keyboard service to
        // show, and a null service is skipped.
        Dispatcher.Dispatch(() => { PinEntry.FocusBox(); });

        if (PlatformHardware.IsAndroid())
        {
            var keyboardService = ContainerLocator.Current.Resolve<IKeyboardService>();
            keyboardService?.Show();
        }
    }
}
