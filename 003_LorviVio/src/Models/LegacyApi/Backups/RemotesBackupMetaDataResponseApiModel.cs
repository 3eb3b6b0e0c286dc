/*
 * Same fields as the full backup response except the serialised payload, so it carries only the
 * metadata.
 */
namespace LorviVio.Models.LegacyApi.Backups;

public class RemotesBackupMetaDataResponseApiModel
{
    public int Version { get; set; }
    public string Name { get; set; }
    public string UserNumber { get; set; }
    public string Guid { get; set; }
    public bool IsSynced { get; set; }
    public DateTime LastSyncDate { get; set; }
    public DateTime CreatedDate { get; set; }
}
