/*
 * Asks to refresh one user's trigger data for a shared access, sending the user's last-modified
 * UTC time.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class RefreshUserTriggersRequestModel
    {
        public Guid SharedAccessGuid { get; set; }
        public string UserNumber { get; set; }
        public DateTime UserLastModifiedDateUtc { get; set; }
    }
}
