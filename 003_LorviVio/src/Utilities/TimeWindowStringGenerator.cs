using System.Collections.ObjectModel;
using System.Globalization;
using LorviVio.Converters.AccessSharing;
using LorviVio.Models.AccessSharing;

namespace LorviVio.Utilities;

public static class TimeWindowStringGenerator
{
    /// <summary>
    /// One line per time window of all the collections, worded as TimeWindowToDescriptionConverter
    /// words it.
    /// </summary>
    public static List<string> ConvertCollectionsCondensed(ObservableCollection<TimeWindowCollection> collections) =>
        collections.SelectMany(collection => collection.TimeWindows ?? new List<TimeWindowModel>())
            .Select(window => TimeWindowToDescriptionConverter.Describe(new[] { window }, CultureInfo.CurrentCulture))
            .ToList();
}
