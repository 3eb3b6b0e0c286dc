/*
 * Nested shapes for a push payload whose custom entry is an object rather than a string:
 * HuaweiNotificationPayload holds AndroidNotificationCustomPayload, which holds A with three
 * string fields.
 */
namespace LorviVio.Models.AndroidNotifications
{
    public class HuaweiNotificationPayload
    {
        public AndroidNotificationCustomPayload custom { get; set; }

        public string pri { get; set; }

        public string alert { get; set; }

        public string title { get; set; }
    }

    public class AndroidNotificationCustomPayload
    {
        public A a { get; set; }

        public string i { get; set; }
    }

    public class A
    {
        public string TIME_SENT { get; set; }

        public string DEVICE_ID { get; set; }

        public string NOTIFICATION_TYPE { get; set; }
    }
}
