/*
 * Stores one user's membership in a shared access: the user's display name, acceptance, removal
 * state and current trigger count. It links to the parent through SharedAccessId and to a
 * UserModelDb row through UserId.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V1.AccessSharing;

public class SharedAccessUserModelDb
{
    [PrimaryKey]
    [AutoIncrement]
    public int Id { get; set; }
    public bool? Removed { get; set; }
    public DateTime? RemovedDateUtc { get; set; }
    public string Name { get; set; }
    public bool Accepted { get; set; }
    public int? CurrentTriggerCount { get; set; }

    [ForeignKey(typeof(SharedAccessModelDb))]
    public int SharedAccessId { get; set; }
    
    [ManyToOne(CascadeOperations = CascadeOperation.All)]
    public SharedAccessModelDb SharedAccess { get; set; }

    [ForeignKey(typeof(UserModelDb))]
    public int UserId { get; set; }
    
    /// <summary>
    /// Reads and inserts cascade here but deletes do not. The user's Number is the key that
    /// SharedAccessModelDb.Update matches on.
    /// </summary>
    [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead | CascadeOperation.CascadeInsert)]
    public UserModelDb User { get; set; }
}
