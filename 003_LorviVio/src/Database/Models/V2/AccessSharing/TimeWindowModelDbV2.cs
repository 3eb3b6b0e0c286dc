/*
 * Stores one start and end time pair in UTC as a child row of a time window collection.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V2.AccessSharing
{
    public class TimeWindowModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime StartTimeUtc { get; set; }

        public DateTime EndTimeUtc { get; set; }

        /// <summary>
        /// CollectionId is the foreign key that TimeWindowCollectionDbV2.TimeWindows resolves
        /// against.
        /// </summary>
        [ForeignKey(typeof(TimeWindowCollectionDbV2))]
        public int CollectionId { get; set; }
    }
}
