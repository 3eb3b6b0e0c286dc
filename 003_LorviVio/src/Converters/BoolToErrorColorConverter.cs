/*
 * Chooses a color from a validity flag: true keeps the Color passed as the converter parameter,
 * false gives red, and a non-bool value or a non-Color parameter gives black.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace LorviVio.Converters;

class BoolToErrorColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not bool boolValue)
            return Colors.Black;

        if(parameter is Color originalColor)
        {
            return boolValue ? originalColor : Colors.Red;
        }

        return Colors.Black;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
