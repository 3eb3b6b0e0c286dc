/*
 * Returns the list of shared accesses that match a lookup.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class GetAccessesResponseModel
    {
        public List<SharedAccessModel> SharedAccesses { get; set; }
    }
}
