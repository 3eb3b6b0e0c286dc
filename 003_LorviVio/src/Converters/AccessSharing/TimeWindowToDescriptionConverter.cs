using LorviVio.Models.AccessSharing;
using System.Globalization;

namespace LorviVio.Converters.AccessSharing
{
    /// <summary>
    /// Describes the windows of one time window collection, one line per window in local time,
    /// e.g. "Mon 08:00 - Mon 17:00". Anything that is not a list of windows gives "".
    /// </summary>
    public class TimeWindowToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not IEnumerable<TimeWindowModel> timeWindows)
                return "";

            return Describe(timeWindows, culture);
        }

        /// <summary>
        /// Windows repeat weekly, so only the day of the week and the time are shown.
        /// </summary>
        public static string Describe(IEnumerable<TimeWindowModel> timeWindows, CultureInfo culture)
        {
            return string.Join(Environment.NewLine, timeWindows.Select(window =>
                $"{window.StartTimeUtc.ToLocalTime().ToString("ddd HH:mm", culture)} - {window.EndTimeUtc.ToLocalTime().ToString("ddd HH:mm", culture)}"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
