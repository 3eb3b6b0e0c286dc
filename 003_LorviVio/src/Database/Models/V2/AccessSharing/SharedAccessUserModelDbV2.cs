/*
 * Links one user to a shared access record and keeps that user's removal state, display name,
 * acceptance flag and current trigger count.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V2.AccessSharing
{
    public class SharedAccessUserModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement] public int Id { get; set; }

        public bool? Removed { get; set; }

        public DateTime? RemovedDateUtc { get; set; }

        public string Name { get; set; }

        public bool Accepted { get; set; }

        public int? CurrentTriggerCount { get; set; }

        [ForeignKey(typeof(SharedAccessModelDbV2))]
        public int SharedAccessId { get; set; }
        /// <summary>
        /// Cascading All back to the parent, which itself cascades All to Users, lets recursive
        /// operations reach the whole record starting from either side.
        /// </summary>
        [ManyToOne(CascadeOperations = CascadeOperation.All)]
        public SharedAccessModelDbV2 SharedAccess { get; set; }

        [ForeignKey(typeof(UserModelDbV2))]
        public int UserId { get; set; }
        /// <summary>
        /// As with the owner, only reads and inserts cascade to the user row.
        /// </summary>
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
        public UserModelDbV2 User { get; set; }
    }
}
