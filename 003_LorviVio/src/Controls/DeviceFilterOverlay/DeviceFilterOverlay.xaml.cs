/*
 * A content view that serves as an overlay and exposes two commands and a collection of
 * notification filter models as bindable properties. Each property is registered through one
 * generic helper, with this class as the owning type.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

using BoilerplateGenerator;

using LorviVio.Models.Notification;

namespace LorviVio.Controls.DeviceFilterOverlay;

public partial class DeviceFilterOverlay : ContentView
{
    public DeviceFilterOverlay()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Registers the property with no value validator and an optional change callback; binding
    /// defaults to one-way unless the caller passes another mode.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate? propertyChanged = null, BindingMode defaultBindingMode = BindingMode.OneWay)
        => BindableProperty.Create(propertyName, typeof(T), typeof(DeviceFilterOverlay), defaultValue, defaultBindingMode, null, propertyChanged);

    /// <summary>
    /// Both command properties default to null and bind two-way by default.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty DismissOverlayCommandProperty = CreateBindableProperty<ICommand>("DismissOverlayCommand", null, null, BindingMode.TwoWay);

    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty NotificationFilterSeletedCommandProperty = CreateBindableProperty<ICommand>("NotificationFilterSeletedCommand", null, null, BindingMode.TwoWay);

    /// <summary>
    /// The default collection is built once when the static field is initialized, so overlays
    /// without their own binding all start from that same instance.
    /// </summary>
    [BindableObjectProperty(typeof(ObservableCollection<NotificationFilterModel>))]
    public static readonly BindableProperty NotificationFilterItemsProperty = CreateBindableProperty<ObservableCollection<NotificationFilterModel>>("NotificationFilterItems", new ObservableCollection<NotificationFilterModel>());
}
