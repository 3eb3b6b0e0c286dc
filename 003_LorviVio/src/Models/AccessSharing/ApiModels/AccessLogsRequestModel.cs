/*
 * Asks for one shared access's logs, with an optional UTC start filter.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class AccessLogsRequestModel
    {
        public Guid AccessGuid { get; set; }
        public DateTime? FilterStartTimeUtc { get; set; }
    }
}
