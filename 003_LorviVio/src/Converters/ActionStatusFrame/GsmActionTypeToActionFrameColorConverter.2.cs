/*
 * Picks the background color of an action status frame from its GSM type and the current app
 * theme. It reads separate light and dark color keys from the application resources.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class GsmActionTypeToActionFrameColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives a transparent frame; other values are cast directly to the enum.
            if (value == null)
                return Colors.Transparent;

            GsmActionTypeEnum gsmActionType = (GsmActionTypeEnum)value;

            // Without a current application there is no theme or resource dictionary to read, so
            // the frame stays transparent.
            if (Application.Current != null)
            {
                bool isDarkMode = Application.Current.RequestedTheme == AppTheme.Dark;

                switch (gsmActionType)
                {
                    // NotApplicable and both action kinds share the action colors. Every other
                    // type, including all status kinds, uses the status colors.
                    case GsmActionTypeEnum.NotApplicable:
                    case GsmActionTypeEnum.Action:
                    case GsmActionTypeEnum.LatchingAction:
                        return !isDarkMode
                        ? Application.Current.Resources["GsmActionFrameLightColor"]
                        : Application.Current.Resources["GsmActionFrameDarkColor"];
                    default:
                        return !isDarkMode
                        ? Application.Current.Resources["GsmStatusFrameLightColor"]
                        : Application.Current.Resources["GsmStatusFrameDarkColor"];
                }
            }

            return Colors.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
