/*
 * Maps an action frame state to an icon color, looked up by key in the application resource
 * dictionary. Success, Failed, Cancelling and WaitingForDoubleTap each have their own color key.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class ActionFrameStateToIconColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-state value, and any state not listed below, such as Idle or Pending, uses the
            // success color.
            if (value is not ActionFrameState state)
                return Application.Current!.Resources["SuccessColor"];

            return state switch
            {
                ActionFrameState.Success => Application.Current!.Resources["SuccessColor"],
                ActionFrameState.Failed => Application.Current!.Resources["FailColor"],
                ActionFrameState.Cancelling => Application.Current!.Resources["WarningColor"],
                ActionFrameState.WaitingForDoubleTap => Application.Current!.Resources["TouchColor"],
                _ => Application.Current!.Resources["SuccessColor"],
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
