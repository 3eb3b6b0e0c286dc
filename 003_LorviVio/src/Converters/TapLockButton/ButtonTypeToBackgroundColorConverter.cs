/*
 * Chooses a tap-lock button's background: Primary buttons are filled with the Secondary
 * application resource, while Secondary and Warning buttons are transparent. Null, non-enum input
 * and unlisted enum values also get the Secondary resource, so the filled look is the default.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.TapLockButton
{
    internal class ButtonTypeToBackgroundColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is not ButtonTypeEnum buttonType)
            {
                return Application.Current?.Resources["Secondary"];
            }


            switch (buttonType)
            {
                case ButtonTypeEnum.Primary:
                    return Application.Current?.Resources["Secondary"];
                case ButtonTypeEnum.Secondary:
                    return Colors.Transparent;
                case ButtonTypeEnum.Warning:
                    return Colors.Transparent;
                 
            }

            // Reached by enum values that match none of the cases above.
            return Application.Current?.Resources["Secondary"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
