namespace LorviVio.Models.Notification;

/// <summary>
/// One device the inbox can be filtered by.
/// </summary>
public class NotificationFilterModel
{
    public Guid DeviceGuid { get; set; }
    public string DeviceName { get; set; }
}
