/*
 * Shares the Id, Key and Translation columns and the table create, drop and insert operations
 * across per-language tables. T picks the concrete table, and each subclass supplies its own
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace LorviVio.Database.Models.V1.Languages;

public abstract class LanguageModelDbBase<T> : ILanguageModelDb where T : new()
{
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }
    public string Key { get; set; }
    public string Translation { get; set; }

    public async Task DropTableAsync(SQLiteAsyncConnection database)
    {
        await database.DropTableAsync<T>();
    }

    public async Task CreateTableAsync(SQLiteAsyncConnection database)
    {
        await database.CreateTableAsync<T>();
    }

    public async Task InsertAsync(SQLiteAsyncConnection database, object data)
    {
        // The object is cast to T, so passing any other type throws InvalidCastException before
        // anything is inserted.
        await database.InsertAsync((T)data);
    }

    public async Task InsertAllAsync(SQLiteAsyncConnection database, object listOfData)
    {
        // The argument must be a List<T> itself; another collection type fails the cast.
        await database.InsertAllAsync((List<T>)listOfData);
    }

    public abstract Task<string> GetTranslationAsync(SQLiteAsyncConnection database, string key);
}
