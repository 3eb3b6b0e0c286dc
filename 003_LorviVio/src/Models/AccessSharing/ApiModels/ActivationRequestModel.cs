/*
 * Request to activate a trigger through a shared access. It carries the caller's number and device
 * identifier, the trigger id and name, and the caller's last-known modified dates for the access
 * and for its user entry.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class ActivationRequestModel
    {
        public PreviousTrigger PreviousTrigger { get; set; }
        public Guid AccessGuid { get; set; }
        public DateTime? Timestamp { get; set; }
        public string RequestingNumber { get; set; }
        public string PhoneMacAddress { get; set; }
        public DateTime? SharedAccessLastModifiedDateUtc { get; set; }
        public DateTime? UserSharedAccessLastModifiedDateUtc { get; set; }
        public int? TriggerId { get; set; }
        public string TriggerName { get; set; }
    }

    /// <summary>
    /// Describes an earlier activation and its result, carried inside an ActivationRequestModel.
    /// </summary>
    public class PreviousTrigger
    {
        public DateTime TimestampUtc { get; set; }
        public string RequestingNumber { get; set; }
        public int? TriggerId { get; set; }
        public string TriggerName { get; set; }
        public Enums.AccessSharing.AccessLogResultEnum Result { get; set; }
    }
}
