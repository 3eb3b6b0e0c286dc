using LorviVio.Resources.LanguageResources;

namespace LorviVio.Helpers;

public static class TranslateExtensions
{
    /// <summary>
    /// The text of a language key, as LanguageHelpers.Translate gives it.
    /// </summary>
    public static string Translate(this string key) => LanguageHelpers.Translate(key);
}
