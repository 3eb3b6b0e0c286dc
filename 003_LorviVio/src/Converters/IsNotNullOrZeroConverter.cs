using System.Globalization;

namespace LorviVio.Converters;

/// <summary>
/// True for a number other than 0, e.g. to show a count badge only while there is something to
/// count. The value must be numeric when not null.
/// </summary>
public class IsNotNullOrZeroConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value != null && System.Convert.ToDouble(value, culture) != 0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
