// Stands in for SQLiteNetExtensionsAsync.Extensions (package SQLiteNetExtensions.Async): the relationship
// operations on sqlite-net's SQLiteAsyncConnection. Each runs the SQLiteNetExtensions operation on a worker
// thread while holding the async connection's lock, as sqlite-net's own async calls do.
using System.Collections;
using System.Linq.Expressions;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensionsAsync.Extensions;

/// <summary>
/// Only GetAllWithChildrenAsync is here; the real ReadOperations also has others, such as
/// GetWithChildrenAsync and GetChildrenAsync.
/// </summary>
public static class ReadOperations
{
    public static Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection conn,
        Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new() =>
        Locked.Run(conn, c => c.GetAllWithChildren(filter, recursive));
}

public static class WriteOperations
{
    public static Task InsertWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false) =>
        Locked.Run(conn, c => c.InsertWithChildren(element, recursive));

    public static Task InsertOrReplaceWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false) =>
        Locked.Run(conn, c => c.InsertOrReplaceWithChildren(element, recursive));

    public static Task InsertAllWithChildrenAsync(this SQLiteAsyncConnection conn, IEnumerable elements, bool recursive = false) =>
        Locked.Run(conn, c => c.InsertAllWithChildren(elements, recursive));

    public static Task DeleteAsync(this SQLiteAsyncConnection conn, object element, bool recursive) =>
        Locked.Run(conn, c => c.Delete(element, recursive));
}

static class Locked
{
    public static Task<T> Run<T>(SQLiteAsyncConnection conn, Func<SQLiteConnection, T> work) => Task.Run(() =>
    {
        var connection = conn.GetConnection();
        using (connection.Lock())
            return work(connection);
    });

    public static Task Run(SQLiteAsyncConnection conn, Action<SQLiteConnection> work) =>
        Run(conn, c => { work(c); return 0; });
}
