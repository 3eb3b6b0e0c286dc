/*
 * Builds an identifier by appending the converter parameter to a bound string, so "Door" with
 * parameter "_Btn" gives "Door_Btn"; a non-string value uses "Unknown" as the prefix.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace LorviVio.Converters;

class AutomationIDPostFixConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not string str)
            return "Unknown" + parameter;

        return str.ToString() + parameter;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
