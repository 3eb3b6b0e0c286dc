// Stands in for Syncfusion.Maui.Sliders.SfSlider: shows Value in a numeric entry; a typed number is clamped
// between Minimum and Maximum and snapped to the nearest Interval step, then becomes Value (two-way).
// SliderTrackStyle and SliderThumbStyle hold the fills the app sets.
using System.Globalization;
using Syncfusion.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Sliders")]

namespace Syncfusion.Maui.Sliders;

public class SliderTrackStyle : BindableObject
{
    public static readonly BindableProperty ActiveFillProperty = BindableProperty.Create(nameof(ActiveFill), typeof(Brush), typeof(SliderTrackStyle), null);
    public static readonly BindableProperty InactiveFillProperty = BindableProperty.Create(nameof(InactiveFill), typeof(Brush), typeof(SliderTrackStyle), null);

    public Brush? ActiveFill { get => (Brush?)GetValue(ActiveFillProperty); set => SetValue(ActiveFillProperty, value); }
    public Brush? InactiveFill { get => (Brush?)GetValue(InactiveFillProperty); set => SetValue(InactiveFillProperty, value); }
}

public class SliderThumbStyle : BindableObject
{
    public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Brush), typeof(SliderThumbStyle), null);

    public Brush? Fill { get => (Brush?)GetValue(FillProperty); set => SetValue(FillProperty, value); }
}

public class SfSlider : ContentView
{
    public static readonly BindableProperty MinimumProperty = Create(nameof(Minimum), typeof(double), 0d);
    public static readonly BindableProperty MaximumProperty = Create(nameof(Maximum), typeof(double), 1d);
    public static readonly BindableProperty IntervalProperty = Create(nameof(Interval), typeof(double), 0d);
    public static readonly BindableProperty ValueProperty = Create(nameof(Value), typeof(double), 0d, BindingMode.TwoWay);
    /// <summary>
    /// ShowLabels and ShowTicks are only stored here, and a change to them just rewrites the
    /// entry's text; the stub draws no labels or ticks, unlike the Syncfusion slider.
    /// </summary>
    public static readonly BindableProperty ShowLabelsProperty = Create(nameof(ShowLabels), typeof(bool), false);
    public static readonly BindableProperty ShowTicksProperty = Create(nameof(ShowTicks), typeof(bool), false);
    public static readonly BindableProperty TrackStyleProperty = Create(nameof(TrackStyle), typeof(SliderTrackStyle), null);
    public static readonly BindableProperty ThumbStyleProperty = Create(nameof(ThumbStyle), typeof(SliderThumbStyle), null);

    static BindableProperty Create(string name, Type type, object? defaultValue, BindingMode mode = BindingMode.OneWay) =>
        BindableProperty.Create(name, type, typeof(SfSlider), defaultValue, mode, propertyChanged: (b, o, n) => ((SfSlider)b).Refresh());

    readonly Entry _entry = new() { Keyboard = Keyboard.Numeric };

    public SfSlider()
    {
        LicenseNotice.Validate();
        // The two style objects exist only so the app's setters have a target; the entry never
        // paints their fills, unlike the Syncfusion slider's track and thumb.
        TrackStyle = new SliderTrackStyle();
        ThumbStyle = new SliderThumbStyle();
        _entry.TextChanged += (s, e) =>
        {
            if (double.TryParse(e.NewTextValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                Value = Snap(value);
        };
        Content = _entry;
        Refresh();
    }

    public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
    public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public bool ShowLabels { get => (bool)GetValue(ShowLabelsProperty); set => SetValue(ShowLabelsProperty, value); }
    public bool ShowTicks { get => (bool)GetValue(ShowTicksProperty); set => SetValue(ShowTicksProperty, value); }
    public SliderTrackStyle TrackStyle { get => (SliderTrackStyle)GetValue(TrackStyleProperty); set => SetValue(TrackStyleProperty, value); }
    public SliderThumbStyle ThumbStyle { get => (SliderThumbStyle)GetValue(ThumbStyleProperty); set => SetValue(ThumbStyleProperty, value); }

    double Snap(double value)
    {
        value = Math.Clamp(value, Minimum, Math.Max(Minimum, Maximum));
        return Interval > 0 ? Math.Min(Maximum, Minimum + Math.Round((value - Minimum) / Interval) * Interval) : value;
    }

    void Refresh()
    {
        string text = Value.ToString(CultureInfo.InvariantCulture);
        if (_entry.Text != text)
            _entry.Text = text;
    }
}
