// Stands in for Shiny.Notifications: the notification, channel and response types the app uses.
namespace Shiny.Notifications;

public class Notification
{
    /// <summary>0 lets the manager pick the next free id; sending an id that is shown replaces it.</summary>
    public int Id { get; set; }
    public string? Title { get; set; }
    public string? Message { get; set; }
    /// <summary>Channel identifier; null posts to the default channel.</summary>
    public string? Channel { get; set; }
    public IDictionary<string, string>? Payload { get; set; }
}

public class AndroidNotification : Notification
{
    public bool AutoCancel { get; set; } = true;
    public long? SetTimeoutAfterMilliseconds { get; set; }
}

public class Channel
{
    public string Identifier { get; set; } = "";
    public string? Description { get; set; }
    public ChannelImportance Importance { get; set; } = ChannelImportance.Normal;
    public List<ChannelAction> Actions { get; } = new();
}

public class ChannelAction
{
    public string Identifier { get; set; } = "";
    public string Title { get; set; } = "";
    public ChannelActionType ActionType { get; set; }
}

public enum ChannelActionType
{
    None,
    TextReply,
    Destructive
}

public enum ChannelImportance
{
    Normal,
    High,
    Max
}

/// <summary>ActionIdentifier is null for a tap on the notification itself; Text is the typed reply of a TextReply action.</summary>
public record NotificationResponse(Notification Notification, string? ActionIdentifier, string? Text);

public interface INotificationDelegate
{
    Task OnEntry(NotificationResponse response);
}

public interface INotificationManager
{
    Task<AccessState> RequestAccess();
    Task Send(Notification notification);
    void AddChannel(Channel channel);
    Channel? GetChannel(string identifier);
    void RemoveChannel(string identifier);
}
