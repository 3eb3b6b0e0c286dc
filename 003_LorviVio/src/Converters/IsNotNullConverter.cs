/*
 * Value converter that yields true for any non-null value; it works one way only, since
 * ConvertBack throws.
 */
using System.Globalization;

namespace LorviVio.Converters;

public class IsNotNullConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value != null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
