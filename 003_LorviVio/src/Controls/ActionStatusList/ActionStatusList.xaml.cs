/*
 * Declares a content view that loads its XAML layout in the constructor and exposes three bindable
 * properties: an activation collection, a device-name flag and a delete command.
 */
using BoilerplateGenerator;
using LorviVio.Models;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace LorviVio.Controls.ActionStatusList;

public partial class ActionStatusList : ContentView
{
    public ActionStatusList()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The default collection is created once, with the static field, so every instance without a
    /// bound value starts from that same object.
    /// </summary>
    [BindableObjectProperty(typeof(ObservableCollection<ActivationModel>))]
    public static readonly BindableProperty ActionStatusCollectionProperty =
        CreateBindableProperty<ObservableCollection<ActivationModel>>(nameof(ActionStatusCollection), new ObservableCollection<ActivationModel>());

    [BindableObjectProperty(typeof(bool))]
    public static readonly BindableProperty ShowDeviceNameProperty =
        CreateBindableProperty<bool>(nameof(ShowDeviceName), false);

    /// <summary>
    /// Defaults to null and binds one way, from the source to this control.
    /// </summary>
    [BindableObjectProperty(typeof(ICommand))]
    public static readonly BindableProperty DeleteCommandProperty =
        CreateBindableProperty<ICommand>(nameof(DeleteCommand), null, null, BindingMode.OneWay);
}
