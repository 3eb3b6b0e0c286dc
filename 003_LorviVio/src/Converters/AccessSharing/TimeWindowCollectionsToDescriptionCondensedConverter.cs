/*
 * Picks one condensed time-window description from a bound collection, using the converter
 * parameter as the index in string form. The whole list of strings is rebuilt by
 * TimeWindowStringGenerator on every call.
 */
using LorviVio.Models.AccessSharing;
using LorviVio.Utilities;
using System.Collections.ObjectModel;
using System.Globalization;

namespace LorviVio.Converters.AccessSharing
{
    public class TimeWindowCollectionsToDescriptionCondensedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ObservableCollection<TimeWindowCollection> collections)
            {
                if(parameter is string indexString)
                {
                    List<string> condensedStrings = TimeWindowStringGenerator.ConvertCollectionsCondensed(collections);
                    // A non-numeric parameter makes int.Parse throw.
                    int index = int.Parse(indexString);

                    // An index past the end yields an empty string. For example, parameter "2"
                    // with two strings returns "".
                    if (index + 1 <= condensedStrings.Count)
                        return condensedStrings[index];
                    return "";
                }
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
