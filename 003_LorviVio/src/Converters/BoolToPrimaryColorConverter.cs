/*
 * Colors an element by a bool: true returns the application resource keyed "Primary", while false
 * or any non-bool value returns gray.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace LorviVio.Converters;
class BoolToPrimaryColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not bool boolValue)
            return Colors.Gray;

        if (!boolValue)
            return Colors.Gray;

        // Needs that key to be present in the application's resource dictionary when conversion
        // runs.
        return Application.Current.Resources["Primary"];
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
