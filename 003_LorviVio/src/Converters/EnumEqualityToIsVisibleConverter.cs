using System.Globalization;

namespace LorviVio.Converters;

/// <summary>
/// True when the bound enum value equals the ConverterParameter, e.g. to show the selected option
/// of a radio list. Null never matches.
/// </summary>
public class EnumEqualityToIsVisibleConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value != null && value.Equals(parameter);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
