/*
 * Names a shared access by Guid and the phone number to remove from it.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class DeleteUserFromSharedAccessRequest
    {
        public Guid SharedAccessGuid { get; set; }
        public string NumberToRemove { get; set; }
    }
}
