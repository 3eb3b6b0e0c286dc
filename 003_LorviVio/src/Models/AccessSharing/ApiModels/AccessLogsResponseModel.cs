/*
 * Carries the list of access log entries returned for a request.
 */
namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class AccessLogsResponseModel
    {
        public List<AccessLogModel> AccessLogs { get; set; }
    }
}
