/*
 * Backup shape for one geo-fence that mirrors the live geo-fence model field for field. Its
 * triggers use the backup trigger type instead.
 */
namespace LorviVio.Models.Backups.V2;

public class GeoFenceModelBackupV2
{
    public Guid Identifier { get; set; }
    public string GeoFenceName { get; set; }
    public double GeoFenceLatitude { get; set; }
    public double GeoFenceLongitude { get; set; }
    /// <summary>
    /// Radius is stored in whole meters.
    /// </summary>
    public int GeoFenceRadiusMeters { get; set; }
    public bool NotifyOnEntry { get; set; }
    public bool NotifyOnExit { get; set; }
    public List<GeoFenceTriggerModelBackupV2> GeoFenceTriggers { get; set; }
    public string GeoFenceAddress { get; set; }
    public bool IsSystemGeoFence { get; set; }
    /// <summary>
    /// Nullable, because a fence need not belong to a group.
    /// </summary>
    public Guid? GroupIdentifier { get; set; }
}
