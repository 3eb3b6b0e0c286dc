using System.Globalization;

namespace LorviVio.Converters;

/// <summary>
/// True for a number other than 1, e.g. so that a list's separator line shows above every item but
/// the first (position 1). The value must be numeric when not null.
/// </summary>
public class IsNotNullOrOneConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value != null && System.Convert.ToDouble(value, culture) != 1;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
