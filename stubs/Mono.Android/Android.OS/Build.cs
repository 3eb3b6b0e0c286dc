// Plain stand-in for Mono.Android's Android.OS.Build (no Android): the phone the app runs on is an
// Android 14 (API 34) one.
namespace Android.OS
{
    public class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Q = 29,
        S = 31,
        Tiramisu = 33,
        UpsideDownCake = 34,
    }
}
