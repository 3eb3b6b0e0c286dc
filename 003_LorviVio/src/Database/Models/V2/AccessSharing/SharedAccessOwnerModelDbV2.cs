/*
 * Stores the owner of a shared access record, tied to a user row through UserId.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V2.AccessSharing
{
    public class SharedAccessOwnerModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public bool NotificationsEnabled { get; set; }

        [ForeignKey(typeof(UserModelDbV2))]
        public int UserId { get; set; }
        /// <summary>
        /// Only reads and inserts cascade into User, so updating or deleting an owner through the
        /// extensions leaves the user row as it is.
        /// </summary>
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
        public UserModelDbV2 User { get; set; }
    }
}
