// Plain stand-in for Mono.Android's Android.Provider.Settings (no Android): the actions that open the
// phone's settings screens.
namespace Android.Provider
{
    public sealed class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";

        public sealed class Panel
        {
            public const string ActionWifi = "android.settings.panel.action.WIFI";
        }
    }
}
