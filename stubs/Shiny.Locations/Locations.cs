// Stands in for Shiny.Locations: positions, distances, geofence regions and the GPS / geofence interfaces.
namespace Shiny.Locations;

public record Position(double Latitude, double Longitude);

public class Distance
{
    Distance(double meters) => TotalMeters = meters;

    public double TotalMeters { get; }

    public static Distance FromMeters(double meters) => new(meters);
}

public record GpsReading(Position Position, DateTimeOffset Timestamp);

public class GeofenceRegion(string identifier, Position center, Distance radius)
{
    public string Identifier { get; } = identifier;
    public Position Center { get; } = center;
    public Distance Radius { get; } = radius;
    public bool NotifyOnEntry { get; set; } = true;
    public bool NotifyOnExit { get; set; } = true;
    public bool SingleUse { get; set; }
}

public enum GeofenceState
{
    Unknown,
    Entered,
    Exited
}

public interface IGpsManager
{
    /// <summary>Completes with the current fix; waits for the first one if there is none yet.</summary>
    Task<GpsReading> GetCurrentPosition();
}

public interface IGeofenceManager
{
    Task<AccessState> RequestAccess();
    Task StartMonitoring(GeofenceRegion region);
    Task StopMonitoring(string identifier);
    Task StopAllMonitoring();
    Task<GeofenceState> RequestState(GeofenceRegion region, CancellationToken cancelToken = default);
}

public interface IGeofenceDelegate
{
    Task OnStatusChanged(GeofenceState newStatus, GeofenceRegion region);
}
