// Stands in for Microsoft.Maui.Maps (package Microsoft.Maui.Maps): a distance and the region a map shows.
using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.Maps;

public readonly struct Distance
{
    public Distance(double meters)
    {
        Meters = meters;
    }

    public double Meters { get; }
    public double Kilometers => Meters / 1000;

    public static Distance FromMeters(double meters) => new(meters);
}

public sealed class MapSpan
{
    // Kilometres per degree of latitude (the Earth's mean circumference / 360).
    const double KilometersPerDegree = 40030.17 / 360;

    public MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
    {
        Center = center;
        LatitudeDegrees = latitudeDegrees;
        LongitudeDegrees = longitudeDegrees;
    }

    public Location Center { get; }
    public double LatitudeDegrees { get; }
    public double LongitudeDegrees { get; }
    public Distance Radius => Distance.FromMeters(LatitudeDegrees / 2 * KilometersPerDegree * 1000);

    /// <summary>The square region around center whose half-width is radius.</summary>
    public static MapSpan FromCenterAndRadius(Location center, Distance radius)
    {
        var latitude = 2 * radius.Kilometers / KilometersPerDegree;
        var longitude = latitude / Math.Cos(center.Latitude * Math.PI / 180);
        return new MapSpan(center, latitude, longitude);
    }
}
