using LorviVio.Models.AccessSharing;

namespace LorviVio.Models.Navigation;

/// <summary>
/// The share whose access logs are shown.
/// </summary>
public class AccessLogsPageNavigationModel
{
    public SharedAccessModel SharedAccess { get; set; }
}
