/*
 * Single flag stating whether sharing access is permitted.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class CheckPermissionToShareAccessResponse
    {
        public bool IsPermitted { get; set; }
    }
}
