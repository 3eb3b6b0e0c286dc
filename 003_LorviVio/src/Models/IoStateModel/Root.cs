namespace LorviVio.Models.IoStateModel;

/// <summary>
/// The IO states of one GSM device; IOList[n - 1] is the state of IO number n.
/// </summary>
public class Root
{
    public int DeviceId { get; set; }
    public List<IOList> IOList { get; set; }
}
