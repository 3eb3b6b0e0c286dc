// Stands in for OneSignalSDK.DotNet (package OneSignalSDK.DotNet). Initialize with an app id gives the device a
// push subscription whose id (the player id the app stores) is kept in the phone's preferences, as the SDK keeps
// it; RequestPermissionAsync asks for the notification permission. There is no push service here: the host
// delivers a push with OneSignal.Deliver, which raises Notifications.ForegroundWillDisplay as the SDK does for a
// push that arrives while the app runs.
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using OneSignalSDK.DotNet.Core.Notifications;
using OneSignalSDK.DotNet.Core.User;

namespace OneSignalSDK.DotNet
{
    public static class OneSignal
    {
        const string SubscriptionIdKey = "OneSignalSDK.PushSubscriptionId";

        public static NotificationsManager Notifications { get; } = new();
        public static UserManager User { get; } = new();

        public static void Initialize(string appId)
        {
            if (string.IsNullOrEmpty(appId))
                return;
            var id = Preferences.Default.Get<string>(SubscriptionIdKey, null);
            if (id == null)
                Preferences.Default.Set(SubscriptionIdKey, id = Guid.NewGuid().ToString());
            User.PushSubscription.Id = id;
        }

        /// <summary>
        /// The host's push: raises ForegroundWillDisplay with the notification. The additional data is the push's
        /// custom data; RawPayload is the message as the push service hands it over (custom = {"a": data, "i": id}).
        /// Returns whether the notification is still to be shown (no handler called PreventDefault).
        /// </summary>
        public static bool Deliver(string title, string body, IDictionary<string, object> additionalData = null)
        {
            // A device without the notification permission gets no pushes.
            if (!Notifications.Permission)
                return false;
            var id = Guid.NewGuid().ToString();
            var data = additionalData ?? new Dictionary<string, object>();
            var raw = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["title"] = title,
                ["alert"] = body,
                ["custom"] = JsonSerializer.Serialize(new Dictionary<string, object> { ["a"] = data, ["i"] = id }),
                ["google.sent_time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["google.message_id"] = id
            });
            var args = new NotificationWillDisplayEventArgs(new Notification(id, title, body, data, raw));
            Notifications.Raise(args);
            return !args.Prevented;
        }
    }
}

namespace OneSignalSDK.DotNet.Core.User
{
    public sealed class UserManager
    {
        public PushSubscription PushSubscription { get; } = new();
    }

    public sealed class PushSubscription
    {
        /// <summary>The subscription (player) id; null until Initialize with an app id.</summary>
        public string Id { get; internal set; }
    }
}

namespace OneSignalSDK.DotNet.Core.Notifications
{
    public sealed class NotificationsManager
    {
        public bool Permission => Permissions.CheckStatusAsync<Permissions.PostNotifications>().GetAwaiter().GetResult() == PermissionStatus.Granted;

        public event EventHandler<NotificationWillDisplayEventArgs> ForegroundWillDisplay;

        public async Task<bool> RequestPermissionAsync(bool fallbackToSettings)
        {
            return await Permissions.RequestAsync<Permissions.PostNotifications>() == PermissionStatus.Granted;
        }

        internal void Raise(NotificationWillDisplayEventArgs args) => ForegroundWillDisplay?.Invoke(this, args);
    }

    public sealed class Notification
    {
        internal Notification(string notificationId, string title, string body, IDictionary<string, object> additionalData, string rawPayload)
        {
            NotificationId = notificationId;
            Title = title;
            Body = body;
            AdditionalData = additionalData;
            RawPayload = rawPayload;
        }

        public string NotificationId { get; }
        public string Title { get; }
        public string Body { get; }
        public IDictionary<string, object> AdditionalData { get; }
        public string RawPayload { get; }
    }

    public sealed class NotificationWillDisplayEventArgs : EventArgs
    {
        internal NotificationWillDisplayEventArgs(Notification notification) => Notification = notification;

        public Notification Notification { get; }
        internal bool Prevented { get; private set; }

        /// <summary>Keeps the SDK from showing the notification; the app shows its own.</summary>
        public void PreventDefault() => Prevented = true;
    }
}
