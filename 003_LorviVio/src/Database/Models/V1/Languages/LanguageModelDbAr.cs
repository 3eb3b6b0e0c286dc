/*
 * Returns the Translation of the first row in the LanguageModelDbAr table whose Key equals the
 * key, or null when none matches.
 */
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace LorviVio.Database.Models.V1.Languages;

public class LanguageModelDbAr : LanguageModelDbBase<LanguageModelDbAr>
{
    public override async Task<string> GetTranslationAsync(SQLiteAsyncConnection database, string key)
    {
        return (await database.Table<LanguageModelDbAr>().FirstOrDefaultAsync(x => x.Key.Equals(key)))?.Translation;
    }
}
