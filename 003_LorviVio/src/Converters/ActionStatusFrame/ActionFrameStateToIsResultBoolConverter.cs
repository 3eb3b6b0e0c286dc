/*
 * Returns true when an action frame state is either result kind, ActionResult or StatusResult, so
 * action and status frames share one result flag. Null or other types give false, and ConvertBack
 * throws.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameStateToIsResultBoolConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ActionFrameStateEnum actionFrameStateEnum)
            {
                return actionFrameStateEnum == ActionFrameStateEnum.ActionResult || actionFrameStateEnum == ActionFrameStateEnum.StatusResult;
            }
           
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
