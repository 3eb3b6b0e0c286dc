/*
 * Picks a fixed font size for a device name: names longer than 15 characters get Small, and
 * everything else, including null or non-string input, gets Medium. ConvertBack throws, so only
 * one-way binding works.
 */
using LorviVio.Enums;
using LorviVio.Services.Location;

namespace LorviVio.Converters.ActionStatusFrame
{
    /// <summary>
    /// Converter which shrinks the font size if text is longer than 15 characters.
    /// </summary>
    internal class ActionFrameDeviceNameToFontSizeConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is not string name)
                return FixedFontSizeEnum.Medium;


            // A name of exactly 15 characters stays Medium; at 16 it becomes Small.
            return name.Length > 15 ? FixedFontSizeEnum.Small : FixedFontSizeEnum.Medium;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
