/*
 * Returns true only when the bound action frame state is Idling; null or any other type gives
 * false. ConvertBack throws, so two-way bindings are unsupported.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameStateToIsIdlingBoolConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ActionFrameStateEnum actionFrameStateEnum)
            {
                return actionFrameStateEnum == ActionFrameStateEnum.Idling;
            }
           
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
