using LorviVio.Models.AccessSharing;

namespace LorviVio.Models.Navigation;

/// <summary>
/// The share to edit, or only to view, on the add/edit shared access page.
/// </summary>
public class AddEditSharedAccessNavigationModel
{
    public SharedAccessModel SharedAccess { get; set; }
    public bool IsViewOnly { get; set; }
}
