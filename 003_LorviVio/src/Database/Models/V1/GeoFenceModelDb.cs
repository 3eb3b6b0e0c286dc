/*
 * Stores a geofence: its center, radius in meters, entry and exit notification flags, address,
 * group and the list of triggers it fires. Update copies a geofence onto an existing row.
 */
using System;
using System.Collections.Generic;
using Mapster;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V1;

public class GeoFenceModelDb
{
    /// <summary>
    /// Identifier is separate from this auto-increment Id and is the value Update copies across.
    /// </summary>
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }

    public Guid Identifier { get; set; }
    public string GeoFenceName { get; set; }
    public double GeoFenceLatitude { get; set; }
    public double GeoFenceLongitude { get; set; }
    public int GeoFenceRadiusMeters { get; set; }
    public bool NotifyOnEntry { get; set; }
    public bool NotifyOnExit { get; set; }

    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<GeoFenceTriggerModelDb> GeoFenceTriggers { get; set; }

    public string GeoFenceAddress { get; set; }

    public bool IsSystemGeoFence { get; set; }

    public Guid? GroupIdentifier { get; set; }

    public static void Update(GeoFenceModelDb source, GeoFenceModelDb destination)
    {
        destination.Identifier = source.Identifier;
        destination.GeoFenceName = source.GeoFenceName;
        destination.GeoFenceLatitude = source.GeoFenceLatitude;
        destination.GeoFenceLongitude = source.GeoFenceLongitude;
        destination.GeoFenceRadiusMeters = source.GeoFenceRadiusMeters;
        destination.NotifyOnEntry = source.NotifyOnEntry;
        destination.NotifyOnExit = source.NotifyOnExit;
        // A fresh Mapster config is built on every call. PreserveReference makes objects already
        // mapped resolve to the same copy, so the trigger-to-GeoFence back reference does not
        // recurse endlessly.
        var triggerCopyConfig = new TypeAdapterConfig();
        triggerCopyConfig.Default.PreserveReference(true);
        // The destination receives newly mapped trigger objects rather than the source list, and
        // they carry the source's Id and GeoFenceId values.
        destination.GeoFenceTriggers =
            source.GeoFenceTriggers.Adapt<List<GeoFenceTriggerModelDb>>(triggerCopyConfig);
        // The null-coalescing means the destination never holds a null address or group. A missing
        // group becomes Guid.Empty.
        destination.GeoFenceAddress = source.GeoFenceAddress ?? "";
        destination.IsSystemGeoFence = source.IsSystemGeoFence;
        destination.GroupIdentifier = source.GroupIdentifier ?? Guid.Empty;
    }
}
