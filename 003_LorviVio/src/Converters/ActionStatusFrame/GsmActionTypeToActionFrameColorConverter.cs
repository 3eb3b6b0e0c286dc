/*
 * Colours an action frame by GSM action type: Ptz frames are purple, NoAction frames are
 * transparent, and every other type, as well as null or non-enum input, uses the Primary
 * application resource. The result is either a Color constant or whatever object that resource
 * holds.
 */
using LorviVio.Enums;
using System;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class GsmActionTypeToActionFrameColorConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            if (value is GsmActionTypeEnum gsmActionEnum)
            {
                switch (gsmActionEnum)
                {
                    case GsmActionTypeEnum.Ptz:
                       return Colors.Purple;
                    case GsmActionTypeEnum.NoAction:
                       return Colors.Transparent;
                    default:
                        return Application.Current?.Resources["Primary"];
                }
            }
            return Application.Current?.Resources["Primary"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
