/*
 * Translates a bound language key through LanguageHelpers; null or non-string input gives an empty
 * string, and ConvertBack returns the value unchanged instead of mapping a translation back to its
 * key.
 */
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Converters
{
    public class LanguageKeyToTranslationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not string languageKey)
                return "";
            return LanguageHelpers.Translate(languageKey);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
