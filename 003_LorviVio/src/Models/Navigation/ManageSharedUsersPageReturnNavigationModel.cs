/*
 * Carries the edited list of shared access users back.
 */
using LorviVio.Models.AccessSharing;

namespace LorviVio.Models.Navigation;

public class ManageSharedUsersPageReturnNavigationModel
{
    public List<SharedAccessUserModel> SharedAccessUsers { get; set; }
}
