/*
 * Exposes a trigger collection, a device-name flag and a delete command as bindable properties, so
 * hosting pages can bind to this list control; all three are registered through one helper that
 * makes this control their owner.
 */
using MauiIcons.Material.Outlined;
using LorviVio.Models.GeoFences;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace LorviVio.Controls.ActionStatusList;

public partial class GeoActionList
{
    public GeoActionList()
    {
        // Loads the paired XAML markup.
        InitializeComponent();
    }

    public ObservableCollection<GeoFenceTriggerModel> ActionStatusCollection
    {
        get => (ObservableCollection<GeoFenceTriggerModel>)GetValue(ActionStatusCollectionProperty);
        set => SetValue(ActionStatusCollectionProperty, value);
    }

    public bool ShowDeviceName
    {
        get => (bool)GetValue(ShowDeviceNameProperty);
        set => SetValue(ShowDeviceNameProperty, value);
    }

    public ICommand DeleteCommand
    {
        get => (ICommand)GetValue(DeleteCommandProperty);
        set => SetValue(DeleteCommandProperty, value);
    }

    /// <summary>
    /// Wraps BindableProperty.Create with T as the value type; bindings default to two-way unless a
    /// mode is passed.
    /// </summary>
    public static BindableProperty CreateBindableProperty<T>(string propertyName, T defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null, BindingMode defaultBindingMode = BindingMode.TwoWay)
        => BindableProperty.Create(propertyName, typeof(T), typeof(GeoActionList), defaultValue, defaultBindingMode, propertyChanged: propertyChanged);

    public static readonly BindableProperty ActionStatusCollectionProperty =
        CreateBindableProperty("ActionStatusCollection", new ObservableCollection<GeoFenceTriggerModel>(), null, BindingMode.TwoWay);

    public static readonly BindableProperty ShowDeviceNameProperty =
        CreateBindableProperty("ShowDeviceName", false, null, BindingMode.TwoWay);

    public static readonly BindableProperty DeleteCommandProperty =
        CreateBindableProperty<ICommand>("DeleteCommand", null, null, BindingMode.OneWay);
}
