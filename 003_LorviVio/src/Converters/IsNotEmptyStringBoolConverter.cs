using System.Globalization;

namespace LorviVio.Converters;

/// <summary>
/// True when the value's text is neither null nor empty.
/// </summary>
public class IsNotEmptyStringBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !string.IsNullOrEmpty(value?.ToString());
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
