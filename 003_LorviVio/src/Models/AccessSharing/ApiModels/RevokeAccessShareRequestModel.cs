/*
 * Carries a shared access id, a Revoke flag and the UTC time of the revocation.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class RevokeAccessShareRequestModel
    {
        public Guid AccessShareId { get; set; }
        public DateTime RevokedDateUtc { get; set; }
        public bool Revoke { get; set; }
    }
}
