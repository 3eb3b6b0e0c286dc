// Plain stand-in for Xamarin.AndroidX.Core.SplashScreen's AndroidX.Core.SplashScreen.SplashScreen (no
// Android): installing the splash screen on an activity is recorded.
using Android.Runtime;
using Java.Interop;

namespace AndroidX.Core.SplashScreen
{
    [Register ("androidx/core/splashscreen/SplashScreen", DoNotGenerateAcw = true)]
    public sealed class SplashScreen : Java.Lang.Object
    {
        SplashScreen ()
        {
        }

        public static SplashScreen InstallSplashScreen (Android.App.Activity activity)
        {
            JavaCalls.Record ("androidx/core/splashscreen/SplashScreen", "installSplashScreen.(Landroid/app/Activity;)Landroidx/core/splashscreen/SplashScreen;", null, activity);
            return new SplashScreen ();
        }
    }
}
