/*
 * Yields true when the action frame state is one of the result states: Success, Failed, Cancelling
 * or WaitingForDoubleTap.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class ActionFrameStateToIsResultBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-state values give false, as do Idle, Pending and any other unlisted
            // state.
            if (value is not ActionFrameState state)
                return false;

            return state == ActionFrameState.Success ||
                   state == ActionFrameState.Failed ||
                   state == ActionFrameState.Cancelling ||
                   state == ActionFrameState.WaitingForDoubleTap;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
