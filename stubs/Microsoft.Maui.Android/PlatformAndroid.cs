// Plain stand-in for the Android-only members of MAUI Essentials' Microsoft.Maui.ApplicationModel.Platform
// (no Android): AppContext is the Android application context, CurrentActivity the activity last created.
using Android.App;
using Android.Content;

namespace Microsoft.Maui.ApplicationModel
{
    public static class PlatformAndroid
    {
        internal static Activity? Current { get; set; }

        extension (Platform)
        {
            public static Context AppContext => Application.Context;

            public static Activity? CurrentActivity => Current;
        }
    }
}
