/*
 * Picks a Material outlined arrow for an expandable section: true maps to the up arrow, false to
 * the down arrow, and any non-bool value also falls back to the down arrow.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using MauiIcons.Material.Outlined;

namespace LorviVio.Converters;

class BoolToAccordionExpandMoreLessCodePointConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not bool boolValue)
            return MaterialOutlinedIcons.KeyboardArrowDown;

        return boolValue ? MaterialOutlinedIcons.KeyboardArrowUp : MaterialOutlinedIcons.KeyboardArrowDown;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
