/*
 * A reusable MAUI view that exposes a command and a collection of OperatorModel devices as
 * bindable properties, so a page can supply both through bindings. Both properties are registered
 * through one shared helper that fixes this view as their owner. The CLR properties only read and
 * write the bindable store through GetValue and SetValue.
 */
namespace LorviVio.Controls.DeviceSelection {
    public partial class DeviceSelectionList : global::Microsoft.Maui.Controls.ContentView {
        
        public DeviceSelectionList() {
            // Loads the XAML-declared layout for this view.
            InitializeComponent();
        }
        
        /// <summary>
        /// Returns null until a command is set or bound, because the registered default is
        /// default(ICommand).
        /// </summary>
        public global::System.Windows.Input.ICommand Command {
            get {
                return ((global::System.Windows.Input.ICommand)GetValue(CommandProperty));
            }
            set {
                SetValue(CommandProperty, value);
            }
        }
        
        public global::System.Collections.ObjectModel.ObservableCollection<global::LorviVio.Models.OperatorModel> Devices {
            get {
                return ((global::System.Collections.ObjectModel.ObservableCollection<global::LorviVio.Models.OperatorModel>)GetValue(DevicesProperty));
            }
            set {
                SetValue(DevicesProperty, value);
            }
        }
        
        /// <summary>
        /// Registers a property of type T owned by this view; the binding mode falls back to TwoWay
        /// unless the caller passes another.
        /// </summary>
        public static global::Microsoft.Maui.Controls.BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, global::Microsoft.Maui.Controls.BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, global::Microsoft.Maui.Controls.BindingMode defaultBindingMode = global::Microsoft.Maui.Controls.BindingMode.TwoWay) {
            return global::Microsoft.Maui.Controls.BindableProperty.Create(propertyName, typeof(T), typeof(DeviceSelectionList), defaultValue, defaultBindingMode, propertyChanged: propertyChanged);
        }
        
        /// <summary>
        /// OneWay means a bound command flows into the view, but assignments made on the view are
        /// not pushed back to the source.
        /// </summary>
        [global::BoilerplateGenerator.BindableObjectPropertyAttribute(typeof(global::System.Windows.Input.ICommand))]
        public static readonly global::Microsoft.Maui.Controls.BindableProperty CommandProperty = CreateBindableProperty<global::System.Windows.Input.ICommand>("Command", default(global::System.Windows.Input.ICommand), propertyChanged: null, defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.OneWay);
        
        /// <summary>
        /// TwoWay lets a collection assigned on the view flow back to the bound source; until then
        /// the getter returns the empty collection given as the default.
        /// </summary>
        [global::BoilerplateGenerator.BindableObjectPropertyAttribute(typeof(global::System.Collections.ObjectModel.ObservableCollection<global::LorviVio.Models.OperatorModel>))]
        public static readonly global::Microsoft.Maui.Controls.BindableProperty DevicesProperty = CreateBindableProperty<global::System.Collections.ObjectModel.ObservableCollection<global::LorviVio.Models.OperatorModel>>("Devices", new global::System.Collections.ObjectModel.ObservableCollection<global::LorviVio.Models.OperatorModel>(), propertyChanged: null, defaultBindingMode: global::Microsoft.Maui.Controls.BindingMode.TwoWay);
    }
}
