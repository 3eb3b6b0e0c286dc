/*
 * Identifies by Guid the shared access to delete.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class DeleteSharedAccessRequestModel
    {
        public Guid AccessToDeleteGuid { get; set; }
    }
}
