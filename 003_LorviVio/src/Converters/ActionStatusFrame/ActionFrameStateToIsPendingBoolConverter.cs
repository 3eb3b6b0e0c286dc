/*
 * Returns true when an action frame state is either pending kind, ActionPending or StatusPending,
 * so action and status frames share one pending flag. Null or other types give false, and
 * ConvertBack throws.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameStateToIsPendingBoolConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ActionFrameStateEnum actionFrameStateEnum)
            {
                return actionFrameStateEnum == ActionFrameStateEnum.ActionPending || actionFrameStateEnum == ActionFrameStateEnum.StatusPending;
            }
           
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
