// Plain stand-in for Mono.Android's Android.Media.AudioManager (no Android): the phone's volume per
// stream (0 is muted), as the user has set it.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Media
{
    [Register ("android/media/AudioManager", DoNotGenerateAcw = true)]
    public class AudioManager : Java.Lang.Object
    {
        public IDictionary<Stream, int> Volumes { get; } = new Dictionary<Stream, int> { [Stream.Notification] = 5 };

        public int GetStreamVolume ([GeneratedEnum] Stream streamType)
        {
            lock (Volumes) return Volumes.TryGetValue (streamType, out var volume) ? volume : 0;
        }
    }

    public enum Stream
    {
        Ring = 2,
        Music = 3,
        Alarm = 4,
        Notification = 5,
    }
}
