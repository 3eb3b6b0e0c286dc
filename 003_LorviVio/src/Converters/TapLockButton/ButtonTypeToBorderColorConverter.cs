/*
 * Chooses the border colour for the same button types, the inverse of the background choice:
 * Primary buttons get a transparent border, Secondary and Warning get the Secondary resource.
 * Non-enum input gives white, while unlisted enum values give transparent, so the two fallbacks
 * differ.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.TapLockButton
{
    internal class ButtonTypeToBorderColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not ButtonTypeEnum buttonType)
            {
                return Colors.White;
            }


            switch (buttonType)
            {
                case ButtonTypeEnum.Primary:
                    return Colors.Transparent;
                case ButtonTypeEnum.Secondary:
                    return Application.Current?.Resources["Secondary"];
                case ButtonTypeEnum.Warning:
                    return Application.Current?.Resources["Secondary"];
                
            }

            return Colors.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
