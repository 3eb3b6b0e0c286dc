namespace LorviVio.Models;

/// <summary>
/// The overlay tiles of one device.
/// </summary>
public class OverlayModel
{
    public Guid OperatorGuid { get; set; }
    public List<OverlayItemModel> OverlayItems { get; set; }
}
