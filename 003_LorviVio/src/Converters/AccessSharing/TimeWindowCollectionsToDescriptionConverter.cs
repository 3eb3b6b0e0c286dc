using LorviVio.Models.AccessSharing;
using System.Globalization;

namespace LorviVio.Converters.AccessSharing
{
    /// <summary>
    /// Describes every window of every collection, one line per window (see
    /// TimeWindowToDescriptionConverter). Anything that is not a list of collections gives "".
    /// </summary>
    public class TimeWindowCollectionsToDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not IEnumerable<TimeWindowCollection> collections)
                return "";

            return TimeWindowToDescriptionConverter.Describe(
                collections.SelectMany(collection => collection.TimeWindows ?? new List<TimeWindowModel>()), culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
