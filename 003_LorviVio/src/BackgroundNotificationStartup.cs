/*
 * Adds an Android activity-creation hook that only initializes the Google sign-in client.
 * MainActivity forwards sign-in results with request code 9637, so that code must match the one
 * passed here.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Microsoft.Maui.LifecycleEvents;
using Plugin.GoogleClient.MAUI;
using Shiny;
using Shiny.Notifications;

namespace LorviVio
{
    static class BackgroundNotificationStartup
    {
        public static MauiAppBuilder RegisterBackgroundNotifications(this MauiAppBuilder builder)
        {


            builder.ConfigureLifecycleEvents(events => events.AddAndroid(android => android
                .OnCreate((activity, _) =>
                {
                    GoogleClientManager.Initialize(activity, null, null, null, 9637);
                })));

            return builder;
        }
    }
}
