/*
 * On each Android activity creation, initializes Firebase and turns on Crashlytics collection,
 * then registers the Firebase auth instance as a singleton.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Firebase;
using Microsoft.Maui.LifecycleEvents;
using Plugin.Firebase.Analytics;
using Plugin.Firebase.Auth;
using Plugin.Firebase.Core;
using Plugin.Firebase.Core.Platforms.Android;
using Plugin.Firebase.Crashlytics;

namespace LorviVio
{
    static class FirebaseStartup
    {
        public static MauiAppBuilder RegisterFirebaseServices(this MauiAppBuilder builder)
        {

            builder.ConfigureLifecycleEvents(events => events.AddAndroid(android => android.OnCreate((activity, _) => {
                CrossFirebase.Initialize(activity, null, null);
                // Any Crashlytics failure is swallowed so activity creation continues.
                try
                {
                    CrossFirebaseCrashlytics.Current?.SetCrashlyticsCollectionEnabled(true);
                }
                catch
                {
                }
            })));

            // The factory runs at first resolve and returns whatever CrossFirebaseAuth.Current is
            // at that moment.
            _ = builder.Services.AddSingleton<IFirebaseAuth>(_ => CrossFirebaseAuth.Current);

            return builder;
        }
    }
}
