using System.Globalization;

namespace LorviVio.Converters;

/// <summary>
/// True when the value's text is null or empty.
/// </summary>
public class IsEmptyStringToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return string.IsNullOrEmpty(value?.ToString());
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
