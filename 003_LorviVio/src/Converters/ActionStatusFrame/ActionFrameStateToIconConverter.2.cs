/*
 * Maps an action frame state to a Material outlined icon: Done for success, Close for failure,
 * FolderDelete while cancelling and TouchApp while waiting for a double tap.
 */
using MauiIcons.Material.Outlined;
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class ActionFrameStateToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unrecognized values and unlisted states, including Idle and Pending, fall back to
            // the Done icon.
            if (value is not ActionFrameState state)
                return MaterialOutlinedIcons.Done;

            return state switch
            {
                ActionFrameState.Success => MaterialOutlinedIcons.Done,
                ActionFrameState.Failed => MaterialOutlinedIcons.Close,
                ActionFrameState.Cancelling => MaterialOutlinedIcons.FolderDelete,
                ActionFrameState.WaitingForDoubleTap => MaterialOutlinedIcons.TouchApp,
                _ => MaterialOutlinedIcons.Done,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
