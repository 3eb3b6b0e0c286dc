/*
 * Stores one trigger attached to a geofence, pointing at an operator trigger by OperatorGuid and
 * TriggerId and keeping its display names, icon and a SequenceIndex.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V2
{
    public class GeoFenceTriggerModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        [Indexed]
        public Guid Identifier { get; set; }

        [ForeignKey(typeof(GeoFenceModelDbV2))]
        public int GeoFenceId { get; set; }
        /// <summary>
        /// No cascade options are set, so recursive operations stop here instead of going back into
        /// the parent geofence.
        /// </summary>
        [ManyToOne]
        public GeoFenceModelDbV2 GeoFence { get; set; }

        public Guid OperatorGuid { get; set; }
        public int TriggerId { get; set; }
        public string TriggerName { get; set; }
        public string DeviceName { get; set; }
        public string IconUri { get; set; }
        public int SequenceIndex { get; set; }
    }
}
