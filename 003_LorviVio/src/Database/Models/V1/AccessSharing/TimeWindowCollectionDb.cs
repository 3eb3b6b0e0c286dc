/*
 * Groups TimeWindowModelDb rows under one Guid with an IsInverted flag. SharedAccessId ties the
 * group to its parent shared access.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace LorviVio.Database.Models.V1.AccessSharing;

public class TimeWindowCollectionDb
{
    [PrimaryKey]
    [AutoIncrement]
    public int Id { get; set; }
    public Guid Guid { get; set; }
    public bool IsInverted { get; set; }
    public DateTime LastModifiedDateUtc { get; set; }
    
    [ForeignKey(typeof(SharedAccessModelDb))]
    public int SharedAccessId { get; set; }
    
    /// <summary>
    /// Every cascade operation on the collection reaches its time windows as well.
    /// </summary>
    [OneToMany(CascadeOperations = CascadeOperation.All)]
    public List<TimeWindowModelDb> TimeWindows { get; set; }
}
