/*
 * Top-level second-version backup payload bundling devices, actions, settings, notifications and
 * geo-fences. Settings is a single object, and the rest are lists.
 */
namespace LorviVio.Models.Backups.V2;

public class BackupPayloadV2
{
    public List<OperatorModelBackupV2> Devices { get; set; }
    public List<ActivationModelBackupV2> Actions { get; set; }
    public SettingsModelBackupV2 Settings { get; set; }
    public List<NotificationModelBackupV2> Notifications { get; set; }
    public List<GeoFenceModelBackupV2> GeoFences { get; set; }
}
