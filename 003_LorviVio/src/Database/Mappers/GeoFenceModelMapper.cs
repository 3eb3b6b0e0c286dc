/*
 * Converts geofences between the app model and the V2 database record. Scalar fields are copied
 * directly, and the trigger list is converted element by element with Mapster into a new list of
 * the target trigger type. Both directions replace a null address with an empty string and a null
 * group with Guid.Empty.
 */
using Mapster;
using LorviVio.Database.Models.V2;
using LorviVio.Models.GeoFences;

namespace LorviVio.Database.Mappers;

public static class GeoFenceModelMapper
{
    /// <summary>
    /// After saving, a null address and an empty one can no longer be told apart, and a missing
    /// group reads back as Guid.Empty rather than null.
    /// </summary>
    public static GeoFenceModelDbV2 ToDb(GeoFenceModel geoFence) => new()
    {
        Identifier = geoFence.Identifier,
        GeoFenceName = geoFence.GeoFenceName,
        GeoFenceLatitude = geoFence.GeoFenceLatitude,
        GeoFenceLongitude = geoFence.GeoFenceLongitude,
        GeoFenceRadiusMeters = geoFence.GeoFenceRadiusMeters,
        NotifyOnEntry = geoFence.NotifyOnEntry,
        NotifyOnExit = geoFence.NotifyOnExit,
        GeoFenceTriggers = geoFence.GeoFenceTriggers.Adapt<List<GeoFenceTriggerModelDbV2>>(),
        GeoFenceAddress = geoFence.GeoFenceAddress ?? "",
        IsSystemGeoFence = geoFence.IsSystemGeoFence,
        GroupIdentifier = geoFence.GroupIdentifier ?? Guid.Empty
    };

    /// <summary>
    /// Mirrors ToDb with the trigger element types reversed.
    /// </summary>
    public static GeoFenceModel FromDb(GeoFenceModelDbV2 geoFence) => new()
    {
        Identifier = geoFence.Identifier,
        GeoFenceName = geoFence.GeoFenceName,
        GeoFenceLatitude = geoFence.GeoFenceLatitude,
        GeoFenceLongitude = geoFence.GeoFenceLongitude,
        GeoFenceRadiusMeters = geoFence.GeoFenceRadiusMeters,
        NotifyOnEntry = geoFence.NotifyOnEntry,
        NotifyOnExit = geoFence.NotifyOnExit,
        GeoFenceTriggers = geoFence.GeoFenceTriggers.Adapt<List<GeoFenceTriggerModel>>(),
        GeoFenceAddress = geoFence.GeoFenceAddress ?? "",
        IsSystemGeoFence = geoFence.IsSystemGeoFence,
        GroupIdentifier = geoFence.GroupIdentifier ?? Guid.Empty
    };
}
