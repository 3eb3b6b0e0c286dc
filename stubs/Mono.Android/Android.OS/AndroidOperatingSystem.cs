// Plain stand-in for what System.OperatingSystem answers in an app built for Android (no Android here, and this
// host's runtime answers for its own system): the version check answers for the phone's Android (Build.VERSION).
// The app's project points its OperatingSystem at this class.
namespace Android.OS
{
    public static class AndroidOperatingSystem
    {
        public static bool IsAndroidVersionAtLeast (int major, int minor = 0, int build = 0, int revision = 0) =>
            (int) Build.VERSION.SdkInt >= major;
    }
}
