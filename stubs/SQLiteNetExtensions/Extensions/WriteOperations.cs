// Stands in for SQLiteNetExtensions.Extensions.WriteOperations (package SQLiteNetExtensions): inserts (or replaces)
// and deletes rows together with the rows their relationship properties hold, and keeps the foreign keys that
// link them, through sqlite-net. Each call runs in one transaction.
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions;

public static class WriteOperations
{
    public static void InsertWithChildren(this SQLiteConnection conn, object element, bool recursive = false) =>
        conn.RunInTransaction(() => Write(conn, element, false, recursive, NewSet()));

    /// <summary>
    /// As InsertWithChildren, but a row whose key is set replaces the stored one; a row with an unset
    /// auto-increment key is inserted as a new row.
    /// </summary>
    public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false) =>
        conn.RunInTransaction(() => Write(conn, element, true, recursive, NewSet()));

    public static void InsertAllWithChildren(this SQLiteConnection conn, System.Collections.IEnumerable elements, bool recursive = false) =>
        conn.RunInTransaction(() =>
        {
            var written = NewSet();
            foreach (var element in elements)
                Write(conn, element, false, recursive, written);
        });

    /// <summary>Deletes the row; with recursive, also the related rows held by relationships that cascade deletes.</summary>
    public static void Delete(this SQLiteConnection conn, object element, bool recursive) =>
        conn.RunInTransaction(() => Remove(conn, element, recursive, NewSet()));

    static HashSet<object> NewSet() => new(ReferenceEqualityComparer.Instance);

    static void Write(SQLiteConnection conn, object element, bool replace, bool recursive, HashSet<object> written)
    {
        if (element == null || !written.Add(element))
            return;
        var mapping = conn.GetMapping(element.GetType());
        if (replace && !(mapping.HasAutoIncPK && Convert.ToInt64(mapping.PK.GetValue(element)) == 0))
            conn.InsertOrReplace(element);
        else
            conn.Insert(element);

        if (recursive)
            foreach (var relationship in Relationship.Of(element.GetType()).Where(r => r.Cascades(CascadeOperation.CascadeInsert)))
                foreach (var related in relationship.Values(element))
                    Write(conn, related, replace, true, written);

        Link(conn, element, mapping);
    }

    /// <summary>
    /// Sets the foreign keys from the related objects held: this row's key to a single related row, and the
    /// inverse key of the listed rows to this row (rows no longer listed lose it). A null property is left alone.
    /// </summary>
    static void Link(SQLiteConnection conn, object element, TableMapping mapping)
    {
        var key = mapping.PK.GetValue(element);
        foreach (var relationship in Relationship.Of(element.GetType()))
        {
            var value = relationship.Property.GetValue(element);
            if (value == null)
                continue;
            var target = conn.GetMapping(relationship.Target);
            if (!relationship.ToMany)
            {
                relationship.ForeignKey.SetValue(element, target.PK.GetValue(value));
                continue;
            }

            var listed = relationship.Values(element).ToList();
            foreach (var row in listed)
                relationship.ForeignKey.SetValue(row, key);
            var keys = listed.Select(target.PK.GetValue).ToArray();
            var marks = string.Join(",", keys.Select(_ => "?"));
            var table = target.TableName;
            var column = Relationship.Column(target, relationship.ForeignKey);
            object[] args = [key, .. keys];
            conn.Execute($"update \"{table}\" set \"{column}\" = ? where \"{target.PK.Name}\" in ({marks})", args);
            conn.Execute($"update \"{table}\" set \"{column}\" = null where \"{column}\" = ? and \"{target.PK.Name}\" not in ({marks})", args);
        }
        conn.Update(element);
    }

    static void Remove(SQLiteConnection conn, object element, bool recursive, HashSet<object> removed)
    {
        if (!removed.Add(element))
            return;
        if (recursive)
            foreach (var relationship in Relationship.Of(element.GetType()).Where(r => r.Cascades(CascadeOperation.CascadeDelete)))
                foreach (var related in relationship.Values(element))
                    Remove(conn, related, true, removed);
        conn.Delete(element);
    }
}
