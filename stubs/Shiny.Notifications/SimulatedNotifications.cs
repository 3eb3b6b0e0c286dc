// Stands in for Shiny.Notifications on the device side: the phone's notification shade. The host shows
// Shown and calls Tap, which reaches the app's INotificationDelegate as Android delivers a tap or an action.
using Microsoft.Maui.ApplicationModel;

namespace Shiny.Notifications;

public record ShownNotification(Notification Notification, Channel Channel, NotificationManager Manager);

public static class SimulatedNotifications
{
    static readonly List<ShownNotification> shown = new();

    /// <summary>What the user answered to the notification permission prompt (the phone's PostNotifications).</summary>
    public static AccessState Access =>
        Permissions.CheckStatusAsync<Permissions.PostNotifications>().GetAwaiter().GetResult() == PermissionStatus.Granted ? AccessState.Available : AccessState.Denied;

    /// <summary>Raised when a notification is shown or removed.</summary>
    public static event Action? Changed;

    public static IReadOnlyList<ShownNotification> Shown
    {
        get { lock (shown) return shown.ToList(); }
    }

    /// <summary>Taps the notification (actionIdentifier null) or one of its channel's actions; text is the reply typed into a TextReply action.</summary>
    public static Task Tap(ShownNotification notification, string? actionIdentifier = null, string? text = null)
    {
        var action = actionIdentifier is null ? null
            : notification.Channel.Actions.FirstOrDefault(x => x.Identifier == actionIdentifier)
              ?? throw new ArgumentException($"Notification has no action '{actionIdentifier}'", nameof(actionIdentifier));
        if (notification.Notification is not AndroidNotification { AutoCancel: false })
            RemoveWhere(x => ReferenceEquals(x, notification));
        var reply = action?.ActionType == ChannelActionType.TextReply ? text : null;
        return notification.Manager.Deliver(new NotificationResponse(notification.Notification, actionIdentifier, reply));
    }

    internal static void Show(ShownNotification notification)
    {
        lock (shown)
        {
            shown.RemoveAll(x => x.Manager == notification.Manager && x.Notification.Id == notification.Notification.Id);
            shown.Add(notification);
        }
        Changed?.Invoke();
    }

    internal static void RemoveWhere(Predicate<ShownNotification> match)
    {
        int removed;
        lock (shown) removed = shown.RemoveAll(match);
        if (removed > 0) Changed?.Invoke();
    }
}
