// Plain stand-in for Mono.Android's Android.Media.RingtoneManager and Ringtone (no Android): the phone's
// notification sounds (the titles of a stock Android phone's set, the first being the default); playing one
// is recorded with its title.
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Java.Interop;

namespace Android.Media
{
    [Register ("android/media/RingtoneManager", DoNotGenerateAcw = true)]
    public class RingtoneManager : Java.Lang.Object
    {
        public static IList<string> NotificationSounds { get; } = new List<string> { "Ariel", "Carme", "Ceres", "Elara", "Europa", "Iapetus", "Io", "Rhea", "Salacia", "Tethys", "Titan" };

        const string SoundUri = "content://media/internal/audio/media/";

        RingtoneType type = RingtoneType.Ringtone;

        public RingtoneManager (Context? context)
        {
        }

        public void SetType ([GeneratedEnum] RingtoneType type) => this.type = type;

        /// <summary>
        /// Only the Notification type lists sounds; every other type gives an empty cursor, unlike
        /// Android's device ringtones and alarms.
        /// </summary>
        public ICursor? Cursor => new ListCursor (type == RingtoneType.Notification ? NotificationSounds.Count : 0);

        public Ringtone? GetRingtone (int position) =>
            type == RingtoneType.Notification && position >= 0 && position < NotificationSounds.Count ? new Ringtone (NotificationSounds [position]) : null;

        public static Android.Net.Uri? GetActualDefaultRingtoneUri (Context? context, [GeneratedEnum] RingtoneType type) =>
            type == RingtoneType.Notification && NotificationSounds.Count > 0 ? Android.Net.Uri.Parse (SoundUri + 0) : null;

        public static Ringtone? GetRingtone (Context? context, Android.Net.Uri? ringtoneUri) =>
            ringtoneUri != null && int.TryParse (ringtoneUri.ToString ().Substring (SoundUri.Length), out var i) && i < NotificationSounds.Count ? new Ringtone (NotificationSounds [i]) : null;

        sealed class ListCursor : Java.Lang.Object, ICursor
        {
            public ListCursor (int count) => Count = count;

            public int Count { get; }
        }
    }

    [Register ("android/media/Ringtone", DoNotGenerateAcw = true)]
    public class Ringtone : Java.Lang.Object
    {
        readonly string title;

        internal Ringtone (string title) => this.title = title;

        public string? GetTitle (Context? context) => title;

        public void Play ()
        {
            JavaCalls.Record ("android/media/Ringtone", "play.()V", this, title);
        }
    }

    public enum RingtoneType
    {
        Ringtone = 1,
        Notification = 2,
        Alarm = 4,
    }
}
