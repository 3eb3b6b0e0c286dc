// Stands in for SQLiteNetExtensions.Extensions.ReadOperations (package SQLiteNetExtensions): loads rows of a table
// together with the rows their relationship properties name, through sqlite-net's own mapping and queries.
using System.Collections;
using System.Linq.Expressions;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions;

public static class ReadOperations
{
    /// <summary>
    /// Rows of T (those matching the filter), each with its relationship properties filled. With recursive, the
    /// related rows of a relationship that cascades reads get theirs filled too; a row already loaded for the
    /// same element is reused, so back references point at the same object.
    /// </summary>
    public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null,
        bool recursive = false) where T : new()
    {
        var query = conn.Table<T>();
        var elements = (filter == null ? query : query.Where(filter)).ToList();
        var mapping = conn.GetMapping(typeof(T));
        foreach (var element in elements)
        {
            var loaded = new Dictionary<(Type, object), object> { [(typeof(T), mapping.PK.GetValue(element))] = element };
            GetChildren(conn, element, recursive, loaded);
        }
        return elements;
    }

    static void GetChildren(SQLiteConnection conn, object element, bool recursive, Dictionary<(Type, object), object> loaded)
    {
        var mapping = conn.GetMapping(element.GetType());
        foreach (var relationship in Relationship.Of(element.GetType()))
        {
            var deeper = recursive && relationship.Cascades(CascadeOperation.CascadeRead);
            var target = conn.GetMapping(relationship.Target);
            if (relationship.ToMany)
            {
                var rows = conn.Query(target,
                    $"select * from \"{target.TableName}\" where \"{Relationship.Column(target, relationship.ForeignKey)}\" = ?",
                    mapping.PK.GetValue(element));
                var list = (IList)Activator.CreateInstance(relationship.Property.PropertyType);
                foreach (var row in rows)
                    list.Add(Track(conn, target, row, deeper, loaded));
                relationship.Property.SetValue(element, list);
            }
            else
            {
                var key = relationship.ForeignKey.GetValue(element);
                object related = null;
                if (key != null && !loaded.TryGetValue((relationship.Target, key), out related))
                {
                    related = conn.Find(key, target);
                    if (related != null)
                        related = Track(conn, target, related, deeper, loaded);
                }
                relationship.Property.SetValue(element, related);
            }
        }
    }

    static object Track(SQLiteConnection conn, TableMapping mapping, object row, bool deeper, Dictionary<(Type, object), object> loaded)
    {
        var key = (mapping.MappedType, mapping.PK.GetValue(row));
        if (loaded.TryGetValue(key, out var known))
            return known;
        loaded[key] = row;
        if (deeper)
            GetChildren(conn, row, true, loaded);
        return row;
    }
}
