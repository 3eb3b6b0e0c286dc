/*
 * One recipient of a shared access, with removal state, display name, acceptance, own trigger
 * count and the linked user record.
 */
namespace LorviVio.Models.AccessSharing
{
    public class SharedAccessUserModel
    {
        public bool? Removed { get; set; }
        public DateTime? RemovedDateUtc { get; set; }
        public string? Name { get; set; }
        public bool Accepted { get; set; }
        public int? CurrentTriggerCount { get; set; }
        public int SharedAccessId { get; set; }
        public int UserId { get; set; }
        public UserModel User { get; set; }
    }
}
