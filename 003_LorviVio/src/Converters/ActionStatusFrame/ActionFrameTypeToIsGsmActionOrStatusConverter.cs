/*
 * Returns true for both GSM frame types, GsmAction and GsmStatus, and false for every other frame
 * type, null or a value of another type. ConvertBack throws, so two-way bindings are unsupported.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameTypeToIsGsmActionOrStatusConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ActionFrameTypeEnum actionFrameTypeEnum)
            {
                return actionFrameTypeEnum == ActionFrameTypeEnum.GsmAction || actionFrameTypeEnum == ActionFrameTypeEnum.GsmStatus;
            }
           
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
