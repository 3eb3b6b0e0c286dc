/*
 * Maps an action frame state to an outlined Material icon glyph. The instance keeps the state from
 * its previous accepted call, so the ActionResult icon depends on call order: a result directly
 * after ActionPending shows a check mark, otherwise a plain circle. Input that is not a frame
 * state returns the UnexpectedStatus resource instead of an icon.
 */
using LorviVio.Enums;
using MauiIcons.Material.Outlined;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameStateToIconConverter : IValueConverter
    {
        /// <summary>
        /// Starts as Idling and holds the last state passed to Convert.
        /// </summary>
        private ActionFrameStateEnum _actionFrameState = ActionFrameStateEnum.Idling;
        public object Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // A rejected value returns before the field is touched, so an invalid call between
            // ActionPending and ActionResult still leaves the check-mark case intact.
            if (value is not ActionFrameStateEnum actionFrameStateEnum) return Application.Current?.Resources["UnexpectedStatus"];
            // The old state is read before it is overwritten; reading the field after the next
            // line would always see the current state, and the check mark would never appear.
            var previousState = _actionFrameState;
            _actionFrameState = actionFrameStateEnum;
            switch (actionFrameStateEnum)
            {
                case ActionFrameStateEnum.Idling:
                    return MaterialOutlinedIcons.Lightbulb;
                case ActionFrameStateEnum.StatusPending:
                    return MaterialOutlinedIcons.Circle;
                case ActionFrameStateEnum.StatusResult:
                    return MaterialOutlinedIcons.Circle;
                    
                case ActionFrameStateEnum.StatusFault:
                    return MaterialOutlinedIcons.Warning;
                   
                case ActionFrameStateEnum.ActionPending:
                    return MaterialOutlinedIcons.HourglassEmpty;
                case ActionFrameStateEnum.ActionResult:
                    if (previousState == ActionFrameStateEnum.ActionPending)
                    {
                        
                        return MaterialOutlinedIcons.CheckCircle;
                    }
                    else
                    {
                        
                        return MaterialOutlinedIcons.Circle;
                    }
                   
                case ActionFrameStateEnum.ActionFault:
                    return MaterialOutlinedIcons.Error;
               
                default:
                    return MaterialOutlinedIcons.Warning;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
