/*
 * Maps an action frame type to an icon size from ActionStatusFrameItemLayout: GSM action and GSM
 * status frames get the GSM icon size, and every other type gets the IO action/status size.
 * ConvertBack throws.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameIsGsmToIconSizeConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            if (value is ActionFrameTypeEnum actionFrameState)
            {
                
                return actionFrameState == ActionFrameTypeEnum.GsmAction || actionFrameState == ActionFrameTypeEnum.GsmStatus ? ActionStatusFrameItemLayout.GsmActionItemIconSize : ActionStatusFrameItemLayout.IoActionStatusItemIconSize;
            }
              
            // Null or a value of another type falls back to the same size as non-GSM frames.
            return ActionStatusFrameItemLayout.IoActionStatusItemIconSize;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
