namespace LorviVio.Models.GeoFences;

/// <summary>
/// Stored as its number, so the values must stay as they are.
/// </summary>
public enum GeoActionSequenceState
{
    Online = 0,
    Working = 1,
    Paused = 2,
    Deactive = 3,
    Error = 4,
    Completed = 5
}
