/*
 * Reports whether a bound access type equals the access type given as the converter parameter, so
 * each view element can pass its own type and be shown only on a match.
 */
using LorviVio.Enums.AccessSharing;
using System.Globalization;

namespace LorviVio.Converters.AccessSharing
{
    public class AccessShareTypeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object typeParameter, CultureInfo culture)
        {
            // A missing value or a missing parameter counts as no match.
            if (value == null || typeParameter == null)
            {
                return false;
            }

            AccessTypeEnum accessType = (AccessTypeEnum)value;   
            AccessTypeEnum parameter = (AccessTypeEnum)typeParameter;

            return accessType == parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
