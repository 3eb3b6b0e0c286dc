/*
 * Copies backup metadata and the serialized backup payload between the app model and its V2
 * database record, moving the same eight properties each way unchanged.
 */
using LorviVio.Database.Models.V2;
using LorviVio.Models.Backups;

namespace LorviVio.Database.Mappers;

public static class BackupModelMapper
{
    public static BackupModelDbV2 ToDb(BackupModel backup) => new()
    {
        Guid = backup.Guid,
        Name = backup.Name,
        UserNumber = backup.UserNumber,
        IsSynced = backup.IsSynced,
        CreatedDate = backup.CreatedDate,
        LastSyncDate = backup.LastSyncDate,
        SerializedVersionedBackup = backup.SerializedVersionedBackup,
        Version = backup.Version
    };

    /// <summary>
    /// UserNumber is assigned last here and third in ToDb; the set of copied properties is the
    /// same.
    /// </summary>
    public static BackupModel FromDb(BackupModelDbV2 backupDb) => new()
    {
        Guid = backupDb.Guid,
        Name = backupDb.Name,
        IsSynced = backupDb.IsSynced,
        CreatedDate = backupDb.CreatedDate,
        LastSyncDate = backupDb.LastSyncDate,
        SerializedVersionedBackup = backupDb.SerializedVersionedBackup,
        Version = backupDb.Version,
        UserNumber = backupDb.UserNumber
    };
}
