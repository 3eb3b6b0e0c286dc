/*
 * Live geo-fence: a named circle given by latitude, longitude and a radius in whole meters. It
 * carries entry and exit notify flags, its triggers, an address and an optional group.
 */
namespace LorviVio.Models.GeoFences;

public class GeoFenceModel
{
    public Guid Identifier { get; set; }
    public string GeoFenceName { get; set; }
    public double GeoFenceLatitude { get; set; }
    public double GeoFenceLongitude { get; set; }
    public int GeoFenceRadiusMeters { get; set; }
    public bool NotifyOnEntry { get; set; }
    public bool NotifyOnExit { get; set; }
    public List<GeoFenceTriggerModel> GeoFenceTriggers { get; set; }
    public string GeoFenceAddress { get; set; }
    public bool IsSystemGeoFence { get; set; }
    public Guid? GroupIdentifier { get; set; }
}
