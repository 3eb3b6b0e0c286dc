/*
 * Stores one backup entry as its name, owning user number, Guid, sync state and the backup payload
 * serialized into SerializedVersionedBackup.
 */
using System;
using SQLite;

namespace LorviVio.Database.Models.V1;

public class BackupModelDb
{
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }
    public int Version { get; set; }

    public string Name { get; set; }
    public string UserNumber { get; set; }
    public Guid Guid { get; set; }

    public DateTime CreatedDate { get; set; }
    public bool IsSynced { get; set; }

    public DateTime? LastSyncDate { get; set; }

    public string SerializedVersionedBackup { get; set; }

    /// <summary>
    /// Copies every field except Id into the existing destination, including the sync flag and
    /// LastSyncDate, which may be null.
    /// </summary>
    public static void Update(BackupModelDb source, BackupModelDb destination)
    {
        destination.Version = source.Version;
        destination.Name = source.Name;
        destination.UserNumber = source.UserNumber;
        destination.Guid = source.Guid;
        destination.CreatedDate = source.CreatedDate;
        destination.IsSynced = source.IsSynced;
        destination.LastSyncDate = source.LastSyncDate;
        destination.SerializedVersionedBackup = source.SerializedVersionedBackup;
    }
}
