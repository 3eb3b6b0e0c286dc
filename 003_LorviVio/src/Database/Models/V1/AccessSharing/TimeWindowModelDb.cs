/*
 * Defines an sqlite-net table row for one time window, holding UTC start and end times and the id
 * of its owning collection.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V1.AccessSharing
{
    public class TimeWindowModelDb
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime StartTimeUtc { get; set; }
        public DateTime EndTimeUtc { get; set; }

        [ForeignKey(typeof(TimeWindowCollectionDb))]
        public int CollectionId { get; set; }
    }
}
