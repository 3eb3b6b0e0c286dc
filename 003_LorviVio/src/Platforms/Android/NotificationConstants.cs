/*
 * Holds identifier and display name strings for two Android notification channels, one for events
 * and one for widget notifications.
 */
namespace LorviVio.Platforms.Android
{
    public static class NotificationConstants
    {
        public const string EventsChannelId = "com.velnevel.dranonoremote.events";
        public const string EventsChannelName = "Notification Events";

        public const string WidgetChannelId = "com.velnevel.dranonoremote.widgetevents";
        public const string WidgetChannelName = "Widget Notifications";
    }
}
