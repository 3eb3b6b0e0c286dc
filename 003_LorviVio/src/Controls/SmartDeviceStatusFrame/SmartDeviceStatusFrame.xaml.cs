/*
 * A MAUI content view for device status that exposes four bindable properties (an image URI, a
 * title, a description and a list of overlay items) for its XAML layout. Each property is
 * registered through CreateBindableProperty with a name string and a default value.
 */
using BoilerplateGenerator;
using LorviVio.Models;
using System.Collections.ObjectModel;

namespace LorviVio.Controls.SmartDeviceStatusFrame;

public partial class SmartDeviceStatusFrame : ContentView
{
    public SmartDeviceStatusFrame()
    {
        // Builds the visual tree declared in the XAML; named elements cannot be used until this
        // runs.
        InitializeComponent();
    }

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty OverviewStatusImageUriProperty = CreateBindableProperty<string>("OverviewStatusImageUri", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty OverviewStatusTitleProperty = CreateBindableProperty<string>("OverviewStatusTitle", "");

    [BindableObjectProperty(typeof(string))]
    public static readonly BindableProperty OverviewStatusDescriptionProperty = CreateBindableProperty<string>("OverviewStatusDescription", "");

    [BindableObjectProperty(typeof(ObservableCollection<OverlayItemModel>))]
    public static readonly BindableProperty OverlayStatusListProperty = CreateBindableProperty<ObservableCollection<OverlayItemModel>>("OverlayStatusList", new ObservableCollection<OverlayItemModel>());
}
