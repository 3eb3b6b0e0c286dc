/*
 * Reports whether a bound sequence has elements, returning true when it has at least one and false
 * when it is empty or null.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;

namespace LorviVio.Converters;

public class CollectionEmptyToVisibilityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is null)
            return false;

        // Counts by enumerating with LINQ, so the value must cast to IEnumerable<object>.
        return ((System.Collections.Generic.IEnumerable<object>)value).Count() != 0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
