/*
 * Extends the first-version notification backup with one nullable system-notification flag.
 */
using LorviVio.Models.Backups.V1;

namespace LorviVio.Models.Backups.V2;

public class NotificationModelBackupV2 : NotificationModelBackupV1
{
    public bool? IsSystemNotification { get; set; }
}
