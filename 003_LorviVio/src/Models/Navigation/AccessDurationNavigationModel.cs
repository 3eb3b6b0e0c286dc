using LorviVio.Models.AccessSharing;

namespace LorviVio.Models.Navigation;

/// <summary>
/// The access type and its limits, passed to and back from the access duration page.
/// </summary>
public class AccessDurationNavigationModel
{
    public AccessTypeModel AccessTypeModel { get; set; }
}
