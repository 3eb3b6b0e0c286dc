// Stands in for SQLiteNetExtensions' reading of the relationship attributes (package SQLiteNetExtensions): for each
// relationship property of a model, the related type and the [ForeignKey] property that links the two rows.
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions;

internal sealed class Relationship
{
    static readonly ConcurrentDictionary<Type, Relationship[]> Known = new();

    Relationship(PropertyInfo property, RelationshipAttribute attribute, Type target, PropertyInfo foreignKey)
    {
        Property = property;
        Attribute = attribute;
        Target = target;
        ForeignKey = foreignKey;
    }

    public PropertyInfo Property { get; }
    public RelationshipAttribute Attribute { get; }

    /// <summary>The related type (the element type of a one-to-many list).</summary>
    public Type Target { get; }

    /// <summary>On the related type for one-to-many, on the owning type otherwise.</summary>
    public PropertyInfo ForeignKey { get; }

    public bool ToMany => Attribute is OneToManyAttribute;

    public bool Cascades(CascadeOperation operation) => (Attribute.CascadeOperations & operation) == operation;

    /// <summary>The related objects the property holds now (none when it is null).</summary>
    public IEnumerable<object> Values(object owner) => Property.GetValue(owner) switch
    {
        null => [],
        IEnumerable list when ToMany => list.Cast<object>().Where(x => x != null),
        var single => [single]
    };

    public static Relationship[] Of(Type type) => Known.GetOrAdd(type, t => t.GetProperties()
        .Where(p => p.GetCustomAttribute<RelationshipAttribute>() != null)
        .Select(p => Create(t, p, p.GetCustomAttribute<RelationshipAttribute>()))
        .ToArray());

    static Relationship Create(Type owner, PropertyInfo property, RelationshipAttribute attribute)
    {
        // One-to-one reads its key on the owning side, where the app's models keep it.
        var toMany = attribute is OneToManyAttribute;
        var target = toMany ? property.PropertyType.GetGenericArguments()[0] : property.PropertyType;
        var (keyHolder, keyTarget) = toMany ? (target, owner) : (owner, target);
        var foreignKey = keyHolder.GetProperties()
            .FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == keyTarget)
            ?? throw new InvalidOperationException(
                $"{owner.Name}.{property.Name}: {keyHolder.Name} has no [ForeignKey(typeof({keyTarget.Name}))] property.");
        return new Relationship(property, attribute, target, foreignKey);
    }

    public static string Column(TableMapping mapping, PropertyInfo property) =>
        mapping.FindColumnWithPropertyName(property.Name).Name;
}
