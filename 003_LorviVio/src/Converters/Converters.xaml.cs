/*
 * Code-behind for a XAML resource dictionary of converters, together with a multi-value converter
 * that formats two DateTime values as one local-time range.
 */
namespace LorviVio.Converters
{
    public partial class Converters : ResourceDictionary
    {
        public Converters()
        {
            // Loads the entries declared in the matching XAML into this dictionary; without the
            // call it stays empty.
            InitializeComponent();
        }
    }

    /// <summary>
    /// Converter which converts 2 DateTime values to a text representation.
    /// </summary>
    internal class DateTimeRangeToTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than two values, or a non-DateTime in either of the first two slots such as an
            // unset binding, gives an empty string.
            if (values.Length < 2 || !(values[0] is DateTime startDateTime) || !(values[1] is DateTime endDateTime))
                return "";

            // ToLocalTime leaves Local values unchanged and treats Utc and Unspecified as UTC. The
            // format gives day without leading zero, full month name in the current culture,
            // four-digit year and 24-hour time; the culture argument is not used.
            return $"{startDateTime.ToLocalTime():d MMMM yyyy HH:mm}   -   {endDateTime.ToLocalTime():d MMMM yyyy HH:mm}";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
