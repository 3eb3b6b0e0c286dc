/*
 * Returns the Translation of the first LanguageModelDbEs row with a Key equal to the given key, or
 * null if none matches.
 */
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace LorviVio.Database.Models.V1.Languages;

public class LanguageModelDbEs : LanguageModelDbBase<LanguageModelDbEs>
{
    public override async Task<string> GetTranslationAsync(SQLiteAsyncConnection database, string key)
    {
        return (await database.Table<LanguageModelDbEs>().FirstOrDefaultAsync(x => x.Key.Equals(key)))?.Translation;
    }
}
