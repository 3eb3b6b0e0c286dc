// Stands in for PINView.Maui's PINView: a row of PINLength boxes over a transparent Entry that takes the digits.
// Typing into the Entry or setting PINValue fills the boxes; once PINLength digits are in, PINEntryCompleted
// is raised with the PIN.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using PINView.Maui.Helpers;

namespace PINView.Maui;

public class PINView : ContentView
{
    public static readonly BindableProperty PINValueProperty =
        BindableProperty.Create(nameof(PINValue), typeof(string), typeof(PINView), string.Empty, BindingMode.TwoWay, propertyChanged: OnPINValueChanged);

    public static readonly BindableProperty PINLengthProperty = Create(nameof(PINLength), typeof(int), 4);
    public static readonly BindableProperty BoxSizeProperty = Create(nameof(BoxSize), typeof(double), 50d);
    public static readonly BindableProperty BoxSpacingProperty = Create(nameof(BoxSpacing), typeof(double), 5d);
    /// <summary>
    /// BoxShape is never read in this stub: Render always draws rounded corners, where PINView.Maui
    /// draws the shape chosen.
    /// </summary>
    public static readonly BindableProperty BoxShapeProperty = Create(nameof(BoxShape), typeof(BoxShapeType), BoxShapeType.RoundCorner);
    public static readonly BindableProperty ColorProperty = Create(nameof(Color), typeof(Microsoft.Maui.Graphics.Color), Colors.Black);
    public static readonly BindableProperty BoxFocusColorProperty = Create(nameof(BoxFocusColor), typeof(Microsoft.Maui.Graphics.Color), Colors.Black);
    public static readonly BindableProperty BoxBorderColorProperty = Create(nameof(BoxBorderColor), typeof(Microsoft.Maui.Graphics.Color), null);
    public static readonly BindableProperty IsPasswordProperty = Create(nameof(IsPassword), typeof(bool), false);
    /// <summary>
    /// PINInputType is never read here: the entry always has the numeric keyboard and keeps only
    /// digits, where PINView.Maui also takes letters when the type allows them.
    /// </summary>
    public static readonly BindableProperty PINInputTypeProperty = Create(nameof(PINInputType), typeof(InputKeyboardType), InputKeyboardType.Numeric);
    public static readonly BindableProperty AutoDismissKeyboardProperty = Create(nameof(AutoDismissKeyboard), typeof(bool), true);

    readonly HorizontalStackLayout boxes = new();
    readonly Entry entry = new() { Opacity = 0, Keyboard = Keyboard.Numeric };

    public event EventHandler<PINCompletedEventArgs>? PINEntryCompleted;

    public PINView()
    {
        entry.TextChanged += OnEntryTextChanged;
        entry.Focused += (_, _) => Render();
        entry.Unfocused += (_, _) => Render();
        Content = new Grid { Children = { boxes, entry } };
        Render();
    }

    public string PINValue
    {
        get => (string)GetValue(PINValueProperty);
        set => SetValue(PINValueProperty, value);
    }

    public int PINLength
    {
        get => (int)GetValue(PINLengthProperty);
        set => SetValue(PINLengthProperty, value);
    }

    public double BoxSize
    {
        get => (double)GetValue(BoxSizeProperty);
        set => SetValue(BoxSizeProperty, value);
    }

    public double BoxSpacing
    {
        get => (double)GetValue(BoxSpacingProperty);
        set => SetValue(BoxSpacingProperty, value);
    }

    public BoxShapeType BoxShape
    {
        get => (BoxShapeType)GetValue(BoxShapeProperty);
        set => SetValue(BoxShapeProperty, value);
    }

    public Microsoft.Maui.Graphics.Color Color
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }

    public Microsoft.Maui.Graphics.Color BoxFocusColor
    {
        get => (Microsoft.Maui.Graphics.Color)GetValue(BoxFocusColorProperty);
        set => SetValue(BoxFocusColorProperty, value);
    }

    public Microsoft.Maui.Graphics.Color? BoxBorderColor
    {
        get => (Microsoft.Maui.Graphics.Color?)GetValue(BoxBorderColorProperty);
        set => SetValue(BoxBorderColorProperty, value);
    }

    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }

    public InputKeyboardType PINInputType
    {
        get => (InputKeyboardType)GetValue(PINInputTypeProperty);
        set => SetValue(PINInputTypeProperty, value);
    }

    public bool AutoDismissKeyboard
    {
        get => (bool)GetValue(AutoDismissKeyboardProperty);
        set => SetValue(AutoDismissKeyboardProperty, value);
    }

    /// <summary>Puts the focus on the hidden entry, so the next digits typed go into the boxes.</summary>
    public void FocusBox() => entry.Focus();

    static BindableProperty Create(string name, Type type, object? defaultValue) =>
        BindableProperty.Create(name, type, typeof(PINView), defaultValue, propertyChanged: (b, _, _) => ((PINView)b).Render());

    void OnEntryTextChanged(object? sender, TextChangedEventArgs e)
    {
        // Only digits count (PINInputType Numeric), and no more than PINLength of them.
        var pin = new string((e.NewTextValue ?? string.Empty).Where(char.IsDigit).Take(PINLength).ToArray());
        if (pin != e.NewTextValue)
            entry.Text = pin;
        else
            PINValue = pin;
    }

    static void OnPINValueChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = (PINView)bindable;
        var pin = (string?)newValue ?? string.Empty;
        if (view.entry.Text != pin)
            view.entry.Text = pin;
        view.Render();
        if (pin.Length != view.PINLength)
            return;
        if (view.AutoDismissKeyboard)
            view.entry.Unfocus();
        view.PINEntryCompleted?.Invoke(view, new PINCompletedEventArgs(pin));
    }

    void Render()
    {
        entry.IsPassword = IsPassword;
        entry.MaxLength = PINLength;
        boxes.Spacing = BoxSpacing;
        boxes.Children.Clear();
        var pin = PINValue ?? string.Empty;
        for (var i = 0; i < PINLength; i++)
        {
            var focused = entry.IsFocused && i == Math.Min(pin.Length, PINLength - 1);
            boxes.Children.Add(new Border
            {
                WidthRequest = BoxSize,
                HeightRequest = BoxSize,
                Stroke = focused ? BoxFocusColor : BoxBorderColor ?? Color,
                StrokeShape = new RoundRectangle { CornerRadius = BoxSize / 4 },
                Content = new Label
                {
                    Text = i < pin.Length ? (IsPassword ? "●" : pin[i].ToString()) : string.Empty,
                    TextColor = Color,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                }
            });
        }
    }
}
