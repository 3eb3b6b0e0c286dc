/*
 * Stores one geofence, a named centre point with a radius in metres and entry and exit
 * notification flags, as a parent row of its trigger rows. Update copies the columns onto an
 * existing row, builds a fresh trigger list through Mapster and replaces null address and group
 * values with defaults.
 */
using Mapster;
using SQLite;
using SQLiteNetExtensions.Attributes;


namespace LorviVio.Database.Models.V2
{
    public class GeoFenceModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public Guid Identifier { get; set; }
        public string GeoFenceName { get; set; }
        public double GeoFenceLatitude { get; set; }
        public double GeoFenceLongitude { get; set; }
        public int GeoFenceRadiusMeters { get; set; }
        public bool NotifyOnEntry { get; set; }
        public bool NotifyOnExit { get; set; }
        /// <summary>
        /// CascadeOperation.All carries recursive insert, update, delete and read calls into the
        /// trigger rows.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<GeoFenceTriggerModelDbV2> GeoFenceTriggers { get; set; }
        public string GeoFenceAddress { get; set; }
        public bool IsSystemGeoFence { get; set; }
        /// <summary>
        /// GroupIdentifier is indexed and nullable, though Update never leaves it null.
        /// </summary>
        [Indexed]
        public Guid? GroupIdentifier { get; set; }

        //update
        public static void Update(GeoFenceModelDbV2 source, GeoFenceModelDbV2 destination)
        {
            //data
            destination.Identifier = source.Identifier;
            destination.GeoFenceName = source.GeoFenceName;
            destination.GeoFenceLatitude = source.GeoFenceLatitude;
            destination.GeoFenceLongitude = source.GeoFenceLongitude;
            destination.GeoFenceRadiusMeters = source.GeoFenceRadiusMeters;
            destination.NotifyOnEntry = source.NotifyOnEntry;
            destination.NotifyOnExit = source.NotifyOnExit;
            // Adapt builds a new list of new trigger objects by matching property names, so the
            // destination does not share the list with the source.
            destination.GeoFenceTriggers = source.GeoFenceTriggers.Adapt<List<GeoFenceTriggerModelDbV2>>();
            // A null address is stored as an empty string, so after Update the destination address
            // is never null.
            destination.GeoFenceAddress = source.GeoFenceAddress ?? "";
            destination.IsSystemGeoFence = source.IsSystemGeoFence;
            // A null group becomes Guid.Empty, so a source with GroupIdentifier null leaves the
            // destination holding a non-null Guid.
            destination.GroupIdentifier = source.GroupIdentifier ?? Guid.Empty;
        }
    }
}
