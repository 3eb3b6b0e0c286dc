/*
 * Groups time windows under a shared access record through SharedAccessId and stores an IsInverted
 * flag and modification time for the group.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V2.AccessSharing
{
    public class TimeWindowCollectionDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public Guid Guid { get; set; }

        public bool IsInverted { get; set; }

        public DateTime LastModifiedDateUtc { get; set; }

        [ForeignKey(typeof(SharedAccessModelDbV2))]
        public int SharedAccessId { get; set; }

        /// <summary>
        /// With CascadeOperation.All the window rows follow this collection on recursive insert,
        /// update, delete and read.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<TimeWindowModelDbV2> TimeWindows { get; set; }
    }
}
