namespace LorviVio.Models.Navigation;

/// <summary>
/// What the contact selection page changed: contacts newly chosen and contacts deselected.
/// </summary>
public class ContactSelectionPageReturnNavigationModel
{
    public List<ContactDetailsModel> ContactsToAdd { get; set; }
    public List<ContactDetailsModel> ContactsToRemove { get; set; }
}
