/*
 * Makes text bold when the bound bool is false and regular when it is true; a non-bool value also
 * gives regular weight.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace LorviVio.Converters;

class InverseBoolToBoldConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not bool boolValue)
            return FontAttributes.None;

        return boolValue ? FontAttributes.None : FontAttributes.Bold;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
