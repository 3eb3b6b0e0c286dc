/*
 * Links a shared access record to its owner's display name, notification flag and user row, which
 * it references through UserId.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V1.AccessSharing;
public class SharedAccessOwnerModelDb
{
    [PrimaryKey]
    [AutoIncrement]
    public int Id { get; set; }
    public string Name { get; set; }
    public bool NotificationsEnabled { get; set; }
    
    [ForeignKey(typeof(UserModelDb))]
    public int UserId { get; set; }
    
    /// <summary>
    /// Only reads and inserts cascade to the user, so deleting an owner leaves its UserModelDb row
    /// in place.
    /// </summary>
    [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
    public UserModelDb User { get; set; }
}
