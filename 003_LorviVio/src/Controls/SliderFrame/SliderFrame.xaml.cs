/*
 * A MAUI content view that exposes five bindable properties: an integer value, minimum, maximum
 * and interval, and a string unit. XAML bindings and styles can target them. Each property is
 * registered through one shared helper, so all five are owned by SliderFrame and bind two-way by
 * default.
 */
using BoilerplateGenerator;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace LorviVio.Controls.SliderFrame
{
	public partial class SliderFrame : ContentView
    {
        public SliderFrame()
        {
            // Loads the view's XAML markup; named elements from that markup are not available
            // until this call runs.
            InitializeComponent();
        }

        /// <summary>
        /// Fixes the owner type to SliderFrame and the value type to T. TwoWay lets changes made in
        /// the view flow back to the bound source. None of the properties below pass a change
        /// callback.
        /// </summary>
        public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
        {
            return BindableProperty.Create(propertyName, typeof(T), typeof(SliderFrame), defaultValue, defaultBindingMode, propertyChanged: propertyChanged);
        }
        
        #region Public Properties

        [BindableObjectProperty(typeof(int))]
        public static readonly BindableProperty SliderValueProperty = CreateBindableProperty<int>(nameof(SliderValue), 0);
        public int SliderValue
        {
            // The cast to int holds because the property was registered with typeof(int).
            get { return (int)GetValue(SliderValueProperty); }
            set { SetValue(SliderValueProperty, value); }
        }
        
        [BindableObjectProperty(typeof(int))]
        public static readonly BindableProperty SliderMinimumProperty = CreateBindableProperty<int>(nameof(SliderMinimum), 0);
        public int SliderMinimum
        {
            get { return (int)GetValue(SliderMinimumProperty); }
            set { SetValue(SliderMinimumProperty, value); }
        }
        
        [BindableObjectProperty(typeof(int))]
        public static readonly BindableProperty SliderMaximumProperty = CreateBindableProperty<int>(nameof(SliderMaximum), 10);
        public int SliderMaximum
        {
            get { return (int)GetValue(SliderMaximumProperty); }
            set { SetValue(SliderMaximumProperty, value); }
        }
        
        [BindableObjectProperty(typeof(int))]
        public static readonly BindableProperty SliderIntervalProperty = CreateBindableProperty<int>(nameof(SliderInterval), 2);
        public int SliderInterval
        {
            get { return (int)GetValue(SliderIntervalProperty); }
            set { SetValue(SliderIntervalProperty, value); }
        }
        
        [BindableObjectProperty(typeof(string))]
        public static readonly BindableProperty SliderUnitProperty = CreateBindableProperty<string>(nameof(SliderUnit), "");
        public string SliderUnit
        {
            // The value is read through the bindable property store, so bindings and styles can
            // change it without calling this setter.
            get { return (string)GetValue(SliderUnitProperty); }
            set { SetValue(SliderUnitProperty, value); }
        }
        #endregion
    }
}
