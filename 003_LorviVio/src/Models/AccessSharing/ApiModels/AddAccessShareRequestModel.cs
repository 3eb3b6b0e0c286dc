/*
 * Wraps the shared access to be created in a single request body.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class AddAccessShareRequestModel
    {
        public SharedAccessModel SharedAccess { get; set; }
    }
}
