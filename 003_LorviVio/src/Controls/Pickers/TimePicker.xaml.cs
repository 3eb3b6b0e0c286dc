/*
 * Declares a picker control with a single two-way bindable Time property holding a TimeSpan,
 * registered through a helper that makes TimePicker its owner type.
 */
using BoilerplateGenerator;

namespace LorviVio.Controls.Pickers;

public partial class TimePicker
{
    public TimePicker()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// DateTime.Now.TimeOfDay is read once, when the static field initializes, not per control. A
    /// picker created at 14:30, after the type was initialized at 09:00, still defaults to 09:00.
    /// </summary>
    [BindableObjectProperty(typeof(TimeSpan))]
    public static readonly BindableProperty TimeProperty = 
        CreateBindableProperty<TimeSpan>(
            nameof(Time), 
            defaultValue: DateTime.Now.TimeOfDay, 
            defaultBindingMode: BindingMode.TwoWay);
                                                       
    public TimeSpan Time
    {
        get => (TimeSpan)GetValue(TimeProperty);
        set => SetValue(TimeProperty, value);
    }
    
    /// <summary>
    /// Has the same shape as the helper in NumberPicker, but passes TimePicker as the owner type.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
    {
        return BindableProperty.Create(propertyName, typeof(T), typeof(TimePicker), defaultValue: defaultValue, defaultBindingMode: defaultBindingMode, propertyChanged: propertyChanged);
    }
}
