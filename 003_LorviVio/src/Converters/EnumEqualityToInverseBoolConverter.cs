using System.Globalization;

namespace LorviVio.Converters;

/// <summary>
/// The inverse of EnumEqualityToIsVisibleConverter: false when the bound enum value equals the
/// ConverterParameter.
/// </summary>
public class EnumEqualityToInverseBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return !(value != null && value.Equals(parameter));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
