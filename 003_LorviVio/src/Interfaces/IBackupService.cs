/*
 * Backup contract: read, generate and restore a backup, and check for a newer online one, either
 * as a void call or as an awaitable Task with an optional force flag.
 */
using LorviVio.Models.Backups;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

interface IBackupService
{
    Task<BackupModel> GetBackupAsync();
    Task GenerateBackup();
    Task RestoreBackup();
    void CheckForNewerOnlineBackup();
    Task CheckForNewerOnlineBackupAsync(bool forceOnlineCheck = false);
}
