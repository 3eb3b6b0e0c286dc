// Stands in for Microsoft.Maui.Controls.Maps (package Microsoft.Maui.Controls.Maps): the map control with its pins,
// map elements (circles) and visible region. Nothing draws a map here, so the control shows what it holds as
// lines of text, and the host's tap on the map is SendMapClicked with the tapped coordinates (`tap N` on the map taps
// the centre of the region it shows).
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Maps;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui/maps", "Microsoft.Maui.Controls.Maps")]

namespace Microsoft.Maui.Controls.Maps;

public enum PinType
{
    Generic,
    Place,
    SavedPin,
    SearchResult
}

public class Pin
{
    public string Label { get; set; }
    public Location Location { get; set; }
    public PinType Type { get; set; }
}

public abstract class MapElement
{
    public Color StrokeColor { get; set; }
    public float StrokeWidth { get; set; }
}

public class Circle : MapElement
{
    public Location Center { get; set; }
    public Distance Radius { get; set; }
    public Color FillColor { get; set; }
}

public class MapClickedEventArgs : EventArgs
{
    public MapClickedEventArgs(Location location) => Location = location;

    public Location Location { get; }
}

public class Map : ContentView
{
    readonly VerticalStackLayout _lines = new();
    readonly ObservableCollection<Pin> _pins = new();
    readonly ObservableCollection<MapElement> _mapElements = new();

    public Map()
    {
        Content = _lines;
        _lines.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (VisibleRegion != null) SendMapClicked(VisibleRegion.Center); }) });
        _pins.CollectionChanged += (_, _) => Show();
        _mapElements.CollectionChanged += (_, _) => Show();
        Show();
    }

    public bool IsShowingUser { get; set; }
    public IList<Pin> Pins => _pins;
    public IList<MapElement> MapElements => _mapElements;
    public MapSpan VisibleRegion { get; private set; }

    public event EventHandler<MapClickedEventArgs> MapClicked;

    public void MoveToRegion(MapSpan mapSpan)
    {
        VisibleRegion = mapSpan;
        Show();
    }

    /// <summary>The host's tap on the map at these coordinates.</summary>
    public void SendMapClicked(Location location) => MapClicked?.Invoke(this, new MapClickedEventArgs(location));

    void Show()
    {
        _lines.Children.Clear();
        _lines.Children.Add(new Label
        {
            Text = VisibleRegion == null
                ? "Map"
                : Text($"Map around {Point(VisibleRegion.Center)}, radius {VisibleRegion.Radius.Meters:0} m")
        });
        foreach (var pin in _pins)
            _lines.Children.Add(new Label { Text = Text($"Pin {pin.Label} at {Point(pin.Location)}") });
        foreach (var circle in _mapElements.OfType<Circle>())
            _lines.Children.Add(new Label { Text = Text($"Circle at {Point(circle.Center)}, radius {circle.Radius.Meters:0} m") });
    }

    static string Point(Location location) => Text($"{location.Latitude:0.000000}, {location.Longitude:0.000000}");

    static string Text(FormattableString text) => text.ToString(CultureInfo.InvariantCulture);
}
