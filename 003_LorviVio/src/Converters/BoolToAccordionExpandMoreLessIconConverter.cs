/*
 * Maps a bound bool to a Material outlined double arrow, up for true and down for false; a null
 * value yields the down arrow, the same as false.
 */
using CommunityToolkit.Maui.Converters;
using MauiIcons.Material.Outlined;
using System.Globalization;

namespace LorviVio.Converters;

public class BoolToAccordionExpandMoreLessIconConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is null)
            return MaterialOutlinedIcons.KeyboardDoubleArrowDown;

        // Unboxes directly, so a non-null value must be a bool.
        return (bool)value ? MaterialOutlinedIcons.KeyboardDoubleArrowUp : MaterialOutlinedIcons.KeyboardDoubleArrowDown;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
