using LorviVio.Enums;

namespace LorviVio.Models;

/// <summary>
/// One icon an Ultra IO can be given, as EditIoIconPage lists it.
/// </summary>
public class IoIconModel
{
    public GsmImageEnum ImageId { get; set; }
    public string IconUrl { get; set; }
}
