using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V1;

/// <summary>
/// Stores one trigger within a geofence, with its operator, trigger id, names, icon and
/// SequenceIndex. It points back to its parent through GeoFenceId.
/// </summary>
public class GeoFenceTriggerModelDb
{
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }

    public Guid Identifier { get; set; }

    [ForeignKey(typeof(GeoFenceModelDb))] public int GeoFenceId { get; set; }

    /// <summary>
    /// This ManyToOne has no cascade options, so saving a trigger does not save its geofence.
    /// </summary>
    [ManyToOne] public GeoFenceModelDb GeoFence { get; set; }

    public Guid OperatorGuid { get; set; }
    public int TriggerId { get; set; }
    public string TriggerName { get; set; }
    public string DeviceName { get; set; }
    public string IconUri { get; set; }
    public int SequenceIndex { get; set; }
}
