// Stands in for Syncfusion.Maui.Buttons.SfCheckBox: a MAUI CheckBox followed by its Text; IsChecked follows
// the box both ways.
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Buttons;

public class SfCheckBox : ContentView
{
    public static readonly BindableProperty IsCheckedProperty = Create(nameof(IsChecked), typeof(bool), false, BindingMode.TwoWay);
    public static readonly BindableProperty TextProperty = Create(nameof(Text), typeof(string));
    public static readonly BindableProperty CheckedColorProperty = Create(nameof(CheckedColor), typeof(Color));
    public static readonly BindableProperty UncheckedColorProperty = Create(nameof(UncheckedColor), typeof(Color));
    public static readonly BindableProperty TickColorProperty = Create(nameof(TickColor), typeof(Color));

    static BindableProperty Create(string name, Type type, object? defaultValue = null, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(SfCheckBox), defaultValue, mode, propertyChanged: (b, o, n) => ((SfCheckBox)b).Update());

    readonly CheckBox _box = new();
    readonly Label _text = new();

    public SfCheckBox()
    {
        LicenseNotice.Validate();
        _box.CheckedChanged += (s, e) => IsChecked = e.Value;
        Content = new HorizontalStackLayout { _box, _text };
    }

    public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    public string? Text { get => (string?)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public Color? CheckedColor { get => (Color?)GetValue(CheckedColorProperty); set => SetValue(CheckedColorProperty, value); }
    public Color? UncheckedColor { get => (Color?)GetValue(UncheckedColorProperty); set => SetValue(UncheckedColorProperty, value); }
    public Color? TickColor { get => (Color?)GetValue(TickColorProperty); set => SetValue(TickColorProperty, value); }

    void Update()
    {
        _box.IsChecked = IsChecked;
        // TickColor is never applied: only the box color follows CheckedColor or UncheckedColor,
        // while Syncfusion's SfCheckBox also draws its tick in TickColor.
        _box.Color = IsChecked ? CheckedColor : UncheckedColor;
        _text.Text = Text;
    }
}
