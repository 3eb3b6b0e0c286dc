/*
 * Backup upload body matching the local backup record, except that the guid is a string and there
 * are no sync fields.
 */
namespace LorviVio.Models.LegacyApi.Backups;

public class AddOrUpdateRemotesBackupRequestApiModel
{
    public int Version { get; set; }
    public string Name { get; set; }
    public string UserNumber { get; set; }
    public string Guid { get; set; }
    public DateTime CreatedDate { get; set; }
    public string SerializedVersionedBackup { get; set; }
}
