// Stands in for Plugin.Firebase.Core (package Plugin.Firebase): CrossFirebase.Initialize, called from the
// activity's OnCreate. There is no Firebase project here: it does nothing.
using Android.App;
using Plugin.Firebase.Core;

namespace Plugin.Firebase.Core
{
    public sealed class CrossFirebaseSettings
    {
    }
}

namespace Plugin.Firebase.Core.Platforms.Android
{
    public static class CrossFirebase
    {
        public static void Initialize(Activity activity, Func<Activity> activityLocator = null, CrossFirebaseSettings settings = null)
        {
        }
    }
}

namespace Plugin.Firebase.Analytics
{
    /// <summary>The app imports this namespace and calls nothing in it.</summary>
    public static class CrossFirebaseAnalytics
    {
    }
}
