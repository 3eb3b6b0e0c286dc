// Stands in for Shiny.Locations on the device side: the phone's GPS fix, which the host sets (`gps LAT LON`), and its location permission.
namespace Shiny.Locations;

public static class SimulatedGps
{
    static TaskCompletionSource<Position> firstFix = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public static Position? Current { get; private set; }

    /// <summary>The phone's location permissions a geofence needs: coarse, fine and, on Android 10 and later, background.</summary>
    static readonly string[] permissions =
        [Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessBackgroundLocation];

    public static AccessState Access =>
        permissions.All(p => Android.Content.Context.PermissionGranted?.Invoke(p) == true) ? AccessState.Available : AccessState.Denied;

    /// <summary>Asks the person for what is not granted yet, as Android's permission request does.</summary>
    internal static async Task<AccessState> RequestAccess()
    {
        if (Android.Content.Context.PermissionPrompt is { } prompt)
            await prompt(permissions);
        return Access;
    }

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
