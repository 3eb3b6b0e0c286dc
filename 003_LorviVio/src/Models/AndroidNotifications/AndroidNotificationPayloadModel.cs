/*
 * Plain holder for one Android push notification: the constructor copies its five arguments into
 * matching settable properties, so a payload is built in one call and can still be changed
 * afterwards.
 */
namespace LorviVio.Models.AndroidNotifications
{
    public class AndroidNotificationPayloadModel
    {
        public AndroidNotificationPayloadModel(int deviceId, string notificationType, DateTime timeSent, string title, string alert)
        {
            DeviceId = deviceId;
            NotificationType = notificationType;
            TimeSent = timeSent;
            Title = title;
            Alert = alert;
        }

        public int DeviceId { get; set; }

        public string NotificationType { get; set; }

        public DateTime TimeSent { get; set; }

        public string Title { get; set; }

        public string Alert { get; set; }
    }
}
