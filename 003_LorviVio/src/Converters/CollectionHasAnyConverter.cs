/*
 * Returns true when the bound value is a non-generic ICollection with at least one item; null, an
 * empty collection or any other type gives false.
 */
using System;
using System.Collections;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace LorviVio.Converters;

class CollectionHasAnyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not ICollection collection)
            return false;

        return collection.Count > 0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
