using BoilerplateGenerator;
using LorviVio.Firmware.Enums;
using Prism.Mvvm;

namespace LorviVio.Models;

/// <summary>
/// One inbox message. The stored fields are those of NotificationModelDbV2 (NotificationModelMapper
/// copies them); IsSelected and NotificationTextToSpeech live only while the app runs.
/// </summary>
public partial class NotificationModel : BindableBase
{
    public int Id { get; set; }
    public int Type { get; set; }
    public Guid OperatorGuid { get; set; }
    public string OperatorName { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public DateTime Timestamp { get; set; }
    [PrismProperty] private bool _read;
    public bool Urgent { get; set; }
    public string NotificationImage { get; set; }
    public InfraVersionProductCodeEnum ProductCode { get; set; }
    public bool IsSystemNotification { get; set; }

    [PrismProperty] private bool _isSelected;
    /// <summary>
    /// The text read aloud for this notification.
    /// </summary>
    public string NotificationTextToSpeech { get; set; }
}
