namespace LorviVio.Models.IoStateModel;

/// <summary>
/// The state of one IO of a GSM device.
/// </summary>
public class IOList
{
    public int IOStateID { get; set; }
}
