// Stands in for Shiny.Locations on the device side: the phone's GPS fix, which the host sets (`gps LAT LON`).
namespace Shiny.Locations;

public static class SimulatedGps
{
    static TaskCompletionSource<Position> firstFix = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public static Position? Current { get; private set; }

    /// <summary>What the user answers to the location permission prompt.</summary>
    public static AccessState Access { get; set; } = AccessState.Available;

    internal static event Func<Position, Task>? PositionChanged;

    /// <summary>Moves the phone; completes when the geofence delegates called for crossed regions have finished.</summary>
    public static async Task SetPosition(double latitude, double longitude)
    {
        var position = new Position(latitude, longitude);
        Current = position;
        firstFix.TrySetResult(position);
        foreach (Func<Position, Task> handler in PositionChanged?.GetInvocationList() ?? [])
            await handler(position);
    }

    internal static Task<Position> NextFix() => Current is { } position ? Task.FromResult(position) : firstFix.Task;
}
