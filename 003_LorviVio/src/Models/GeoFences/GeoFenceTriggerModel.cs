/*
 * Live geo-fence trigger linking a fence to one trigger on one device. It holds display names, a
 * raw and a mapped icon URI, and a sequence index.
 */
namespace LorviVio.Models.GeoFences;

public class GeoFenceTriggerModel
{
    public Guid Identifier { get; set; }
    public Guid OperatorGuid { get; set; }
    public int TriggerId { get; set; }
    public string TriggerName { get; set; }
    public string DeviceName { get; set; }
    public string IconUri { get; set; }
    public string MappedIconUri { get; set; }
    public int SequenceIndex { get; set; }
    /// <summary>
    /// The names geo-action sequences give to OperatorGuid and DeviceName.
    /// </summary>
    public Guid DeviceUid { get => OperatorGuid; set => OperatorGuid = value; }
    /// <summary>
    /// Neither alias has storage of its own: writing DeviceUid or AssociationMachineName changes
    /// OperatorGuid or DeviceName, and the reverse also holds.
    /// </summary>
    public string AssociationMachineName { get => DeviceName; set => DeviceName = value; }
}
