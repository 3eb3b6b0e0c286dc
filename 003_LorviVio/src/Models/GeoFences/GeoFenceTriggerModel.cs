namespace LorviVio.Models.GeoFences;

public class GeoFenceTriggerModel
{
    public Guid Identifier { get; set; }
    public Guid OperatorGuid { get; set; }
    public int TriggerId { get; set; }
    public string TriggerName { get; set; }
    public string DeviceName { get; set; }
    public string IconUri { get; set; }
    /// <summary>
    /// GeoFenceTriggerModelBackupV2 has no MappedIconUri, so backups cannot hold this value.
    /// </summary>
    public string MappedIconUri { get; set; }
    public int SequenceIndex { get; set; }
}
