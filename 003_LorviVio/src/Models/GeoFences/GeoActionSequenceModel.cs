using System.Text.Json.Serialization;

namespace LorviVio.Models.GeoFences;

/// <summary>
/// A sequence of device actions run when a geofence is crossed, stored as JSON. A new sequence is
/// enabled and Online with a 45 second reaction delay. FromMaster marks a sequence received from the
/// server, IsDeleted one deleted on the phone, and ToRecreateIfDeleted whether a server sync adds a
/// deleted one back; all three are false for a sequence made on the phone. The state flags are not
/// stored.
/// </summary>
public class GeoActionSequenceModel
{
    /// <summary>
    /// The shortest reaction delay, in seconds.
    /// </summary>
    private const int MinimumReactionDelay = 20;

    private int _reactionDelay = 45;
    private bool? _isActive;

    public Guid Id { get; set; } = Guid.NewGuid();
    public List<Guid> DeviceUids { get; set; } = new();
    public List<GeoFenceTriggerModel> GeoFenceTriggers { get; set; } = new();

    /// <summary>
    /// Seconds to wait before the sequence runs; values below 20 are ignored.
    /// </summary>
    public int ReactionDelay
    {
        get => _reactionDelay;
        set
        {
            if (value >= MinimumReactionDelay) _reactionDelay = value;
        }
    }

    public double ExitBufferRadius { get; set; }
    public bool IsEnabled { get; set; } = true;
    public GeoActionSequenceState State { get; set; } = GeoActionSequenceState.Online;

    /// <summary>
    /// UTC. Changing State sets none of these; the caller sets them with it.
    /// </summary>
    public DateTime? CreatedAt { get; set; } = DateTime.UtcNow;
    public DateTime? CompletedAt { get; set; }
    public DateTime? PausedAt { get; set; }
    public DateTime? LastModifiedAt { get; set; }

    public bool HasFired { get; set; }
    public DateTime? LastFiredAt { get; set; }

    public bool FromMaster { get; set; }
    public bool IsDeleted { get; set; }
    public bool ToRecreateIfDeleted { get; set; }

    /// <summary>
    /// Online and Working sequences are active (the Active tab) unless set otherwise.
    /// </summary>
    [JsonIgnore]
    public bool IsActive
    {
        get => _isActive ?? State is GeoActionSequenceState.Online or GeoActionSequenceState.Working;
        set => _isActive = value;
    }

    /// <summary>
    /// Shown in the History tab.
    /// </summary>
    [JsonIgnore]
    public bool IsArchived { get; set; }

    [JsonIgnore]
    public bool IsPaused => State == GeoActionSequenceState.Paused;

    [JsonIgnore]
    public bool IsInError => State == GeoActionSequenceState.Error;
}
