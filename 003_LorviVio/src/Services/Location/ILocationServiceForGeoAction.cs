using LorviVio.Models.GeoFences;

namespace LorviVio.Services.Location;

/// <summary>
/// Watches how long the phone stays in a geo-action's area (dwell tracking).
/// </summary>
public interface ILocationServiceForGeoAction
{
    /// <summary>
    /// Returns whether tracking started.
    /// </summary>
    Task<bool> StartDwellTracking(GeoActionSequenceModel model);
    Task StopDwellTracking(GeoActionSequenceModel model);
    Task StopAllDwellTracking();
}
