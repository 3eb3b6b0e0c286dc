/*
 * Android application class. Its attributes set manifest entries such as disabled backup and car
 * app metadata, and it builds the MAUI app through MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;
using LorviVio;

namespace LorviVio
{
    [Application(AllowBackup = false), MetaData("com.google.android.gms.car.application", Resource = "@xml/automotive_app_desc"), MetaData("androidx.car.app.minCarApiLevel", Value = "1"), MetaData("com.onesignal.NotificationOpened.DEFAULT", Value = "DISABLE"), MetaData("com.google.android.geo.API_KEY", Value= "YOUR_GOOGLE_MAPS_API_KEY")]
    public class MainApplication : MauiApplication
    {
        /// <summary>
        /// Handle constructor that the Android runtime uses to create this managed peer.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership ownership)
            : base(handle, ownership)
        {
        }

        protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
    }

}
