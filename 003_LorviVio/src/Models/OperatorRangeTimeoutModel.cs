namespace LorviVio.Models;

/// <summary>
/// Names the device whose adverts stopped arriving.
/// </summary>
public class OperatorRangeTimeoutModel
{
    public Guid OperatorGuid { get; set; }
}
