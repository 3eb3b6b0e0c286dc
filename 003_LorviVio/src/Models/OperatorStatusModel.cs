namespace LorviVio.Models;

/// <summary>
/// The state of a Smart device read from its advert: gate or door image and title plus flags.
/// </summary>
public class OperatorStatusModel
{
    public Guid OperatorGuid { get; set; }
    public string ImageUri { get; set; }
    public string Title { get; set; }
    public bool Lost { get; set; }
    public bool LimitsNotSet { get; set; }
    public bool HolidayLockEnabled { get; set; }
    public bool KeepOpenEnabled { get; set; }
}
