/*
 * Turns a FixedSizeEnum into the matching SmallFrame, MediumFrame or LargeFrame application
 * resource, looked up by key on every call. Null, non-enum input and enum values outside the three
 * cases all fall back to MediumFrame. When Application.Current is null, every path returns null.
 */
using LorviVio.Enums;
using LorviVio.Services.Location;
using System;

namespace LorviVio.Converters.ActionStatusFrame
{
    /// <summary>
    /// Converter which maps a fixed size to one of 3 frame size resources.
    /// </summary>
    internal class FrameLayoutTypeToFrameSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is not FixedSizeEnum fixedSizeEnum)
                return Application.Current?.Resources["MediumFrame"];

           switch (fixedSizeEnum)
            {
                case FixedSizeEnum.Small:
                    return Application.Current?.Resources["SmallFrame"];
                case FixedSizeEnum.Medium:
                    return Application.Current?.Resources["MediumFrame"];
                case FixedSizeEnum.Large:
                    return Application.Current?.Resources["LargeFrame"];
                // Covers numeric values cast to FixedSizeEnum that match none of the three named
                // sizes.
                default:
                    return Application.Current?.Resources["MediumFrame"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
