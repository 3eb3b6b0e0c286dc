namespace LorviVio.Models;

/// <summary>
/// One tile of the device status overlay (battery, power, health, alarm). IsHealthy is null while
/// the state is unknown.
/// </summary>
public class OverlayItemModel
{
    public string Title { get; set; }
    public string Description { get; set; }
    public string ImageUri { get; set; }
    public bool? IsHealthy { get; set; }
    public string AutomationID { get; set; }
}
