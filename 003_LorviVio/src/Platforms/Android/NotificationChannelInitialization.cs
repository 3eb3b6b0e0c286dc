using Android.App;
using Android.Content;

namespace LorviVio.Platforms.Android
{
    /// <summary>
    /// Creates the app's notification channels (API 26 and above). Creating a channel that already
    /// exists leaves it as it is, so this runs at every start and before the widget service posts.
    /// </summary>
    public static class NotificationChannelInitialization
    {
        public static void InitialiseNotificationChannels(Context context)
        {
            if (context.GetSystemService(Context.NotificationService) is not NotificationManager notificationManager)
                return;

            notificationManager.CreateNotificationChannel(new NotificationChannel(NotificationConstants.EventsChannelId, NotificationConstants.EventsChannelName, NotificationImportance.High));
            // The widget's foreground service notification stays quiet.
            notificationManager.CreateNotificationChannel(new NotificationChannel(NotificationConstants.WidgetChannelId, NotificationConstants.WidgetChannelName, NotificationImportance.Low));
        }
    }
}
