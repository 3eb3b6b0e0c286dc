/*
 * Reports the outcome of an activation through a shared access: when it happened, which number
 * made it, which trigger was used and the result.
 */
using LorviVio.Enums.AccessSharing;

namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class ActivationDeviceResultRequest
    {
        public Guid AccessGuid { get; set; }
        public DateTime ActivationTimestampUtc { get; set; }
        public string RequestingNumber { get; set; }
        public int? TriggerId { get; set; }
        public string TriggerName { get; set; }
        public AccessLogResultEnum Result { get; set; }
    }
}
