// Plain stand-in for Mono.Android's Android.Manifest (no Android): the permission names the app asks for.
namespace Android
{
    public sealed class Manifest
    {
        /// <summary>
        /// Only these ten permissions are defined here, unlike Mono.Android's Manifest.Permission,
        /// which holds many more.
        /// </summary>
        public static class Permission
        {
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string ForegroundService = "android.permission.FOREGROUND_SERVICE";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string RequestIgnoreBatteryOptimizations = "android.permission.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
        }
    }
}
