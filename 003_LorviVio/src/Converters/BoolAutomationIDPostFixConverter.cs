/*
 * Turns a bound bool into an identifier by suffixing the converter parameter: true gives the
 * parameter plus "_ON", false gives it plus "_OFF", and any non-bool value gives it plus
 * "_UnKnown".
 */
namespace LorviVio.Converters
{
    class BoolAutomationIDPostFixConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not bool boolVal)
                return parameter + "_UnKnown";

            if (!boolVal)
            {
                return parameter + "_OFF";
            }
            return parameter + "_ON";

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
