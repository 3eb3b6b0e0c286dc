/*
 * Local record of one backup: its version, owner number, guid, creation time, sync state, and the
 * payload serialised to a string.
 */
using SQLite;

namespace LorviVio.Models.Backups;

public class BackupModel
{
    public int Version { get; set; }
    public string Name { get; set; }
    public string UserNumber { get; set; }
    public Guid Guid { get; set; }
    public DateTime CreatedDate { get; set; }
    public bool IsSynced { get; set; }
    /// <summary>
    /// Nullable, so a backup without a sync time can still be stored.
    /// </summary>
    public DateTime? LastSyncDate { get; set; }
    public string SerializedVersionedBackup { get; set; }
}
