// Plain stand-in for Mono.Android's Android.App.ActivityManager (no Android): the importance of the app's
// process, foreground while one of its activities runs.
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/ActivityManager", DoNotGenerateAcw = true)]
    public class ActivityManager : Java.Lang.Object
    {
        public static void GetMyMemoryState (RunningAppProcessInfo? outState)
        {
            if (outState != null)
                outState.Importance = Activity.Running > 0 ? Importance.Foreground : Importance.Cached;
        }

        [Register ("android/app/ActivityManager$RunningAppProcessInfo", DoNotGenerateAcw = true)]
        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }
        }
    }

    public enum Importance
    {
        Foreground = 100,
        Visible = 200,
        Cached = 400,
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }
}
