namespace LorviVio.Infrastructure;

/// <summary>
/// An operator whose adverts are being received, and when the last one came.
/// </summary>
public class InRangeOperator
{
    public Guid OperatorGuid { get; set; }
    public DateTime LastSeen { get; set; }
}
