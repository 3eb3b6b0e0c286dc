namespace LorviVio.Models.Notification;

/// <summary>
/// The GSM server's answer to a mute status request (nothing reads its content yet).
/// </summary>
public class NotificationMuteStatusResponseApiModel
{
}
