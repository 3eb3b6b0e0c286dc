/*
 * Returns true only for the GsmStatus frame type; GsmAction, the other frame types, null and
 * values of other types give false. ConvertBack throws.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameTypeToIsGsmStatusConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ActionFrameTypeEnum actionFrameTypeEnum)
            {
                return actionFrameTypeEnum == ActionFrameTypeEnum.GsmStatus;
            }
           
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
