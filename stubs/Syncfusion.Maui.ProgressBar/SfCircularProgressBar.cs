// Stands in for Syncfusion.Maui.ProgressBar.SfCircularProgressBar: a MAUI ProgressBar showing where Progress
// lies between Minimum and Maximum (empty while IsIndeterminate), with Content below it.
using Syncfusion.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.ProgressBar")]

namespace Syncfusion.Maui.ProgressBar;

/// <summary>
/// Shows Progress as a flat horizontal MAUI ProgressBar with Content stacked below, where
/// Syncfusion draws a circular ring; AnimationDuration and TrackFill are stored but never applied,
/// ProgressFill counts only as a solid colour, and IsIndeterminate leaves the bar empty instead of
/// animating.
/// </summary>
[ContentProperty(nameof(Content))]
public class SfCircularProgressBar : VerticalStackLayout
{
    public static readonly BindableProperty ProgressProperty = Create(nameof(Progress), typeof(double), 0d);
    public static readonly BindableProperty MinimumProperty = Create(nameof(Minimum), typeof(double), 0d);
    public static readonly BindableProperty MaximumProperty = Create(nameof(Maximum), typeof(double), 100d);
    public static readonly BindableProperty IsIndeterminateProperty = Create(nameof(IsIndeterminate), typeof(bool), false);
    public static readonly BindableProperty AnimationDurationProperty = Create(nameof(AnimationDuration), typeof(double), 1500d);
    public static readonly BindableProperty ProgressFillProperty = Create(nameof(ProgressFill), typeof(Brush), null);
    public static readonly BindableProperty TrackFillProperty = Create(nameof(TrackFill), typeof(Brush), null);
    public static readonly BindableProperty ContentProperty = Create(nameof(Content), typeof(View), null);

    static BindableProperty Create(string name, Type type, object? defaultValue) =>
        BindableProperty.Create(name, type, typeof(SfCircularProgressBar), defaultValue, propertyChanged: (b, o, n) => ((SfCircularProgressBar)b).Update());

    readonly Microsoft.Maui.Controls.ProgressBar _bar = new();

    public SfCircularProgressBar()
    {
        LicenseNotice.Validate();
        Add(_bar);
    }

    public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
    public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
    public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
    public bool IsIndeterminate { get => (bool)GetValue(IsIndeterminateProperty); set => SetValue(IsIndeterminateProperty, value); }
    public double AnimationDuration { get => (double)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }
    public Brush? ProgressFill { get => (Brush?)GetValue(ProgressFillProperty); set => SetValue(ProgressFillProperty, value); }
    public Brush? TrackFill { get => (Brush?)GetValue(TrackFillProperty); set => SetValue(TrackFillProperty, value); }
    public View? Content { get => (View?)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

    void Update()
    {
        _bar.Progress = IsIndeterminate || Maximum <= Minimum ? 0 : Math.Clamp((Progress - Minimum) / (Maximum - Minimum), 0, 1);
        _bar.ProgressColor = (ProgressFill as SolidColorBrush)?.Color;
        if (Count > 1 && this[1] != Content)
            RemoveAt(1);
        if (Count == 1 && Content != null)
            Add(Content);
    }
}
