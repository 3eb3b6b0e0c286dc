/*
 * Backup shape for a geo-fence trigger. Compared with the live trigger model, it lacks
 * MappedIconUri and the two alias properties.
 */
namespace LorviVio.Models.Backups.V2;

public class GeoFenceTriggerModelBackupV2
{
    public Guid Identifier { get; set; }
    public Guid OperatorGuid { get; set; }
    public int TriggerId { get; set; }
    public string TriggerName { get; set; }
    public string DeviceName { get; set; }
    public string IconUri { get; set; }
    public int SequenceIndex { get; set; }
}
