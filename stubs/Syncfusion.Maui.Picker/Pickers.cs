// Stands in for Syncfusion.Maui.Picker: SfDateTimePicker and SfTimePicker show the selected value in an entry;
// typing a value that parses (and, for dates, lies between MinimumDate and MaximumDate) selects it
// (SelectedDate / SelectedTime, two-way).
using System.Globalization;
using Syncfusion.Maui.Core;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Picker")]

namespace Syncfusion.Maui.Picker;

/// <summary>
/// Shows the picked date or time as text in one MAUI Entry and selects typed text once it parses in
/// the fixed format, whereas Syncfusion's pickers pick from scrolling columns; this
/// PickerTimeFormat has only Default and H_mm, far fewer formats than Syncfusion's enum.
/// </summary>
public enum PickerTimeFormat { Default, H_mm }

/// <summary>The stand-in's own base of both pickers: an entry showing the picked value.</summary>
public abstract class SfEntryPicker : ContentView
{
    readonly Entry _entry = new();

    protected SfEntryPicker()
    {
        LicenseNotice.Validate();
        _entry.TextChanged += (s, e) => Parse(e.NewTextValue ?? "");
        Content = _entry;
    }

    protected void Show(string text)
    {
        if (_entry.Text != text)
            _entry.Text = text;
    }

    protected abstract void Parse(string text);

    protected static BindableProperty Create<TPicker>(string name, Type type, object? defaultValue, BindingMode mode = BindingMode.OneWay)
        where TPicker : SfEntryPicker =>
        BindableProperty.Create(name, type, typeof(TPicker), defaultValue, mode, propertyChanged: (b, o, n) => ((SfEntryPicker)b).Refresh());

    protected abstract void Refresh();
}

public class SfDateTimePicker : SfEntryPicker
{
    const string DateFormat = "yyyy-MM-dd HH:mm";

    public static readonly BindableProperty SelectedDateProperty = Create<SfDateTimePicker>(nameof(SelectedDate), typeof(DateTime?), DateTime.Now, BindingMode.TwoWay);
    public static readonly BindableProperty MinimumDateProperty = Create<SfDateTimePicker>(nameof(MinimumDate), typeof(DateTime), DateTime.MinValue);
    public static readonly BindableProperty MaximumDateProperty = Create<SfDateTimePicker>(nameof(MaximumDate), typeof(DateTime), DateTime.MaxValue);

    public SfDateTimePicker() => Refresh();

    public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
    public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
    public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }

    protected override void Refresh() => Show(SelectedDate?.ToString(DateFormat, CultureInfo.InvariantCulture) ?? "");

    protected override void Parse(string text)
    {
        if (DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            && date >= MinimumDate && date <= MaximumDate)
            SelectedDate = date;
    }
}

public class SfTimePicker : SfEntryPicker
{
    public static readonly BindableProperty SelectedTimeProperty = Create<SfTimePicker>(nameof(SelectedTime), typeof(TimeSpan?), DateTime.Now.TimeOfDay, BindingMode.TwoWay);
    public static readonly BindableProperty FormatProperty = Create<SfTimePicker>(nameof(Format), typeof(PickerTimeFormat), PickerTimeFormat.Default);

    public SfTimePicker() => Refresh();

    public TimeSpan? SelectedTime { get => (TimeSpan?)GetValue(SelectedTimeProperty); set => SetValue(SelectedTimeProperty, value); }
    public PickerTimeFormat Format { get => (PickerTimeFormat)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }

    string TimeFormat => Format == PickerTimeFormat.H_mm ? @"h\:mm" : @"hh\:mm\:ss";

    protected override void Refresh() => Show(SelectedTime?.ToString(TimeFormat, CultureInfo.InvariantCulture) ?? "");

    protected override void Parse(string text)
    {
        if (TimeSpan.TryParseExact(text, TimeFormat, CultureInfo.InvariantCulture, out var time) && time < TimeSpan.FromDays(1))
            SelectedTime = time;
    }
}
