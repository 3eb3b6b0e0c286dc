/*
 * Yields true only when the bound value is the Pending action frame state. A null or non-state
 * value gives false, and ConvertBack is not supported.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class ActionFrameStateToIsPendingBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not ActionFrameState state)
                return false;

            return state == ActionFrameState.Pending;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
