/*
 * Formats a bound value as display text by appending the localized meters unit after a space; a
 * null value becomes an empty string instead.
 */
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Converters;

class AddMetersToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value == null)
        {
            return "";
        }

        return $"{value} {LanguageResource.Meters}";
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
