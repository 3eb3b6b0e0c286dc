using System.Globalization;

namespace LorviVio.Converters.AccessSharing
{
    /// <summary>
    /// Takes the trigger count used so far and the maximum, and shows what is left of the maximum,
    /// e.g. 3 used of 5 gives "2/5". Over-use shows 0, and a missing maximum gives "".
    /// </summary>
    public class RemainingTriggersConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length < 2 || values[1] is not int maximum)
                return "";

            int used = values[0] is int current ? current : 0;
            return $"{Math.Max(maximum - used, 0)}/{maximum}";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
