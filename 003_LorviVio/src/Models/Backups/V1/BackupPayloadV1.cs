/*
 * Root of a version 1 backup: lists of operators, actions and notifications plus one settings
 * object, grouped together.
 */
namespace LorviVio.Models.Backups.V1
{
    public class BackupPayloadV1
    {
        public List<OperatorModelBackupV1> Devices { get; set; }
        public List<ActivationModelBackupV1> Actions { get; set; }
        public SettingsModelBackupV1 Settings { get; set; }
        public List<NotificationModelBackupV1> Notifications { get; set; }
    }
}
