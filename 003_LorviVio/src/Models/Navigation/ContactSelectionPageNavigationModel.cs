namespace LorviVio.Models.Navigation;

/// <summary>
/// The contacts already chosen when the contact selection page opens.
/// </summary>
public class ContactSelectionPageNavigationModel
{
    public List<ContactDetailsModel> SelectedContacts { get; set; }
}
