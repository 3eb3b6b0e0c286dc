// Plain stand-in for Mono.Android's Android.App.NotificationManager (no Android): the status bar of the
// plain host. It keeps the app's channels and the notifications posted (by id), each post is recorded;
// the interruption filter is the phone's do-not-disturb state.
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Android.App
{
    [Register ("android/app/NotificationManager", DoNotGenerateAcw = true)]
    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> channels = new ();

        public IDictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification> ();

        public InterruptionFilter CurrentInterruptionFilter { get; set; } = InterruptionFilter.All;

        public void CreateNotificationChannel (NotificationChannel channel)
        {
            JavaCalls.Record ("android/app/NotificationManager", "createNotificationChannel.(Landroid/app/NotificationChannel;)V", this, channel.Id);
            // A second channel with the same id replaces the first here; Android instead keeps an
            // existing channel's importance and updates only its name and description.
            lock (channels) channels [channel.Id] = channel;
        }

        public NotificationChannel? GetNotificationChannel (string channelId)
        {
            lock (channels) return channels.TryGetValue (channelId, out var channel) ? channel : null;
        }

        public void Notify (int id, Notification? notification)
        {
            JavaCalls.Record ("android/app/NotificationManager", "notify.(ILandroid/app/Notification;)V", this, id, notification?.ToString ());
            lock (Posted)
                if (notification != null)
                    Posted [id] = notification;
        }
    }

    [Register ("android/app/NotificationChannel", DoNotGenerateAcw = true)]
    public sealed class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel (string id, string? name, [GeneratedEnum] NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string? Name { get; }
        public NotificationImportance Importance { get; }
    }

    public enum NotificationImportance
    {
        Low = 2,
        Default = 3,
        High = 4,
    }

    public enum InterruptionFilter
    {
        All = 1,
        Priority = 2,
        None = 3,
        Alarms = 4,
    }
}
