/*
 * Full backup response that differs from the local record in two ways: its guid is a string, and
 * its last sync date is not nullable.
 */
namespace LorviVio.Models.LegacyApi.Backups;

public class GetRemotesBackupResponseApiModel
{
    public int Version { get; set; }
    public string Name { get; set; }
    public string UserNumber { get; set; }
    public string Guid { get; set; }
    public bool IsSynced { get; set; }
    public DateTime LastSyncDate { get; set; }
    public DateTime CreatedDate { get; set; }
    public string SerializedVersionedBackup { get; set; }
}
