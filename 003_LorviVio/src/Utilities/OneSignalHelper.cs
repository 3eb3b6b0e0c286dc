using LorviVio.Constants;
using OneSignalSDK.DotNet;

namespace LorviVio.Utilities;

/// <summary>
/// Keeps the OneSignal player id in the preference "AppOneSignalPlayerId", which
/// UserRegistrationService also reads directly.
/// </summary>
public static class OneSignalHelper
{
    public static string AppOneSignalPlayerId
    {
        get => Preferences.Get(nameof(AppOneSignalPlayerId), InitializationConstants.OnesignalPlayerIdUnavailable);
        private set => Preferences.Set(nameof(AppOneSignalPlayerId), value);
    }

    /// <summary>
    /// Stores the push subscription id, or "Unavailable" while OneSignal has none.
    /// </summary>
    public static void InitializeOneSignalId()
    {
        var playerId = OneSignal.User.PushSubscription.Id;
        AppOneSignalPlayerId = string.IsNullOrEmpty(playerId) ? InitializationConstants.OnesignalPlayerIdUnavailable : playerId;
    }
}
