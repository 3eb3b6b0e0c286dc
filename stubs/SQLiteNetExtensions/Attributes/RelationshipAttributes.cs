// Stands in for SQLiteNetExtensions.Attributes (package SQLiteNetExtensions): the relationship attributes of
// sqlite-net models. Each relationship attribute derives from sqlite-net's IgnoreAttribute, so the relationship
// property is not stored as a column; ForeignKey derives from IndexedAttribute, so the key column is indexed.
using SQLite;

namespace SQLiteNetExtensions.Attributes;

[Flags]
public enum CascadeOperation
{
    None = 0,
    CascadeRead = 1,
    CascadeInsert = 2,
    CascadeDelete = 4,
    All = CascadeRead | CascadeInsert | CascadeDelete
}

[AttributeUsage(AttributeTargets.Property)]
public abstract class RelationshipAttribute : IgnoreAttribute
{
    public CascadeOperation CascadeOperations { get; set; }
}

/// <summary>A list of rows whose [ForeignKey] points at this type.</summary>
public class OneToManyAttribute : RelationshipAttribute
{
}

/// <summary>One row named by this type's [ForeignKey] to the property's type.</summary>
public class ManyToOneAttribute : RelationshipAttribute
{
}

/// <summary>One row named by this type's [ForeignKey] to the property's type.</summary>
public class OneToOneAttribute : RelationshipAttribute
{
}

[AttributeUsage(AttributeTargets.Property)]
public class ForeignKeyAttribute : IndexedAttribute
{
    public ForeignKeyAttribute(Type foreignType)
    {
        ForeignType = foreignType;
    }

    public Type ForeignType { get; }
}
