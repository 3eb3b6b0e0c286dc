/*
 * Contract for one language's translation table in SQLite: a Key and Translation row shape plus
 * create, drop, insert and key lookup on a passed connection.
 */
using SQLite;

namespace LorviVio.Database.Models.V1.Languages;
public interface ILanguageModelDb {
    public string? Key { get; set; }
    public string? Translation { get; set; }
    Task CreateTableAsync(SQLiteAsyncConnection database);
    Task DropTableAsync(SQLiteAsyncConnection database);
    Task InsertAsync(SQLiteAsyncConnection database, object data);
    Task InsertAllAsync(SQLiteAsyncConnection database, object listOfData);
    Task<string?> GetTranslationAsync(SQLiteAsyncConnection database, string key);
}
