/*
 * Chooses a status label color from two bound strings, a command state name and the current state
 * description. It uses theme-dependent color keys from the application resources.
 */
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class StateDescriptionToStatusLabelColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values, or either value not being a string, gives a transparent
            // label.
            if (values.Length < 2 ||
                values[0] is not string commandStateName ||
                values[1] is not string stateDescription)
            {
                return Colors.Transparent;
            }

            bool isDarkMode = Application.Current.RequestedTheme == AppTheme.Dark;
            bool stateMatchesCommandState = commandStateName == stateDescription;

            // Open, Closed and Running ignore the description. Open is yellow and Running is
            // green, each using a darker shade in the light theme. Closed is gray in both themes.
            switch (commandStateName)
            {
                case "Open":
                    return isDarkMode ? Application.Current.Resources["YellowStatusColor"] : Application.Current.Resources["DarkYellowStatusColor"];
                case "Closed":
                    return Application.Current.Resources["GrayStatusColor"];
                case "Running":
                    return isDarkMode ? Application.Current.Resources["GreenStatusColor"] : Application.Current.Resources["DarkGreenStatusColor"];
                default:
                    // For any other name, the label is yellow when the name equals the description
                    // and gray otherwise.
                    return stateMatchesCommandState ? isDarkMode ? Application.Current.Resources["YellowStatusColor"] : Application.Current.Resources["DarkYellowStatusColor"] : Application.Current.Resources["GrayStatusColor"];
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
