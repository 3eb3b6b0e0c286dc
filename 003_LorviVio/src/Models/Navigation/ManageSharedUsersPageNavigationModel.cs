/*
 * Input for managing the users of one shared access. It holds an editing flag, the access guid,
 * the current users, the chosen access type, a trigger count and the device.
 */
using LorviVio.Enums.AccessSharing;
using LorviVio.Models.AccessSharing;

namespace LorviVio.Models.Navigation;

public class ManageSharedUsersPageNavigationModel
{
    public bool IsEditing { get; set; }
    public Guid SharedAccessGuid { get; set; }
    public List<SharedAccessUserModel> SharedAccessUsers { get; set; }
    public AccessTypeEnum SelectedAccessType { get; set; }
    public int SelectedTriggerCounts { get; set; }
    public OperatorModel SelectedOperator { get; set; }
}
