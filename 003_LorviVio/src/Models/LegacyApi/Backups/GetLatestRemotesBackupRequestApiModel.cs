/*
 * Request body asking for the latest full backup by user number.
 */
namespace LorviVio.Models.LegacyApi.Backups;

public class GetLatestRemotesBackupRequestApiModel
{
    public string UserNumber { get; set; }
}
