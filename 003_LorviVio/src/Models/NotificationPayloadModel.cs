namespace LorviVio.Models;

/// <summary>
/// A push notification held for processing while the app runs (nothing reads its content yet).
/// </summary>
public class NotificationPayloadModel
{
}
