/*
 * Chooses the text and icon colour for a tap-lock button: white on Primary buttons, whose
 * background is filled, and the Secondary resource on Secondary and Warning buttons, whose
 * background is transparent. Null, non-enum input and unlisted enum values all give white.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.TapLockButton
{
    internal class ButtonTypeToContentColorConverter : IValueConverter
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
                    return Colors.White;
                case ButtonTypeEnum.Secondary:
                    return Application.Current?.Resources["Secondary"];
                case ButtonTypeEnum.Warning:
                    return Application.Current?.Resources["Secondary"];
                
            }

            return Colors.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
