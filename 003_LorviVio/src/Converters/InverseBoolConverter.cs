using System.Globalization;

namespace LorviVio.Converters;

/// <summary>
/// Negates a bool both ways. Anything that is not a bool, including null, counts as false and so
/// gives true.
/// </summary>
public class InverseBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !(value is bool boolValue && boolValue);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !(value is bool boolValue && boolValue);
    }
}
