/*
 * Chooses an application colour resource, looked up by key on Application.Current, for a line
 * sense state. The instance remembers the last ActionFrameStateEnum it was given, and that value
 * decides the Pending colour. A frame state must therefore pass through Convert before the line
 * state for Pending to show Warning.
 */
using LorviVio.Enums;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameStateToIconColorConverter : IValueConverter
    {
        /// <summary>
        /// Starts as Idling, so Pending maps to Primary until this instance has seen ActionPending.
        /// </summary>
        private ActionFrameStateEnum _actionFrameState = ActionFrameStateEnum.Idling;
        public object Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ActionFrameStateEnum ActionFrameStateEnum)
            {
                _actionFrameState = ActionFrameStateEnum;
            }
              
            
            // A call carrying a frame state stops here after recording it and returns the
            // UnexpectedStatus resource, as null does.
            if (value is not LineSenseState lineSenseState) return Application.Current?.Resources["UnexpectedStatus"];
            switch (lineSenseState)
            {
                case LineSenseState.NoChange:
                    return Application.Current?.Resources["Tertiary"];
                case LineSenseState.Inactive:
                    return Application.Current?.Resources["Success"];
                case LineSenseState.Active:
                    return Application.Current?.Resources["Secondary"];

                case LineSenseState.Alert:
                    return Application.Current?.Resources["FailColor"];
                case LineSenseState.Pending:
                    if(_actionFrameState == ActionFrameStateEnum.ActionPending)
                    {
                        return Application.Current?.Resources["Warning"];
                       
                    }
                    else
                         return Application.Current?.Resources["Primary"];
                        

                default:
                    return Application.Current?.Resources["UnexpectedStatus"];
                    

            }



        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
