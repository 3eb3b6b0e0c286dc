/*
 * Request body asking for the metadata of the latest backup by user number.
 */
namespace LorviVio.Models.LegacyApi.Backups;

public class GetLatestRemotesBackupMetaDataRequestApiModel
{
    public string UserNumber { get; set; }
}
