/*
 * Exposes a start and an end DateTime as two-way bindable properties on a content view whose
 * layout comes from XAML. Both are registered through one generic helper, so the owner type and
 * binding mode stay consistent.
 */
namespace LorviVio.Controls.Pickers;

public partial class DateRangePicker : ContentView
{
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate? propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
    {

        // Registers with typeof(T) as the value type and this control as owner; neither property
        // here passes a change callback.
        return BindableProperty.Create(propertyName, typeof(T), typeof(DateRangePicker), defaultValue, defaultBindingMode:
            defaultBindingMode, propertyChanged: propertyChanged);
    }

    /// <summary>
    /// DateTime.Now is read once, when the static field initializes, so every instance starts from
    /// that same moment, not its own creation time.
    /// </summary>
    [BoilerplateGenerator.BindableObjectProperty(typeof(DateTime))]
    public static readonly BindableProperty SelectedStartTimeProperty = CreateBindableProperty(nameof(SelectedStartTime), DateTime.Now, defaultBindingMode: BindingMode.TwoWay);
    public DateTime SelectedStartTime
    {
        // The cast holds because the property was registered with typeof(DateTime).
        get => (DateTime)GetValue(SelectedStartTimeProperty);
        set => SetValue(SelectedStartTimeProperty, value);
    }

    [BoilerplateGenerator.BindableObjectProperty(typeof(DateTime))]
    public static readonly BindableProperty SelectedEndTimeProperty = CreateBindableProperty(nameof(SelectedEndTime), DateTime.Now, defaultBindingMode: BindingMode.TwoWay);
    public DateTime SelectedEndTime
    {
        get => (DateTime)GetValue(SelectedEndTimeProperty);
        set => SetValue(SelectedEndTimeProperty, value);
    }

    public DateRangePicker()
	{
        // Builds the child controls declared in XAML.
        InitializeComponent();
    }
}
