namespace LorviVio.Converters
{
    /// <summary>
    /// Converter for a bool (or bool?) value which represents health.
    /// If null, gray color is returned.
    /// </summary>
    public class IsHealthyToTintConverter : IValueConverter
    {
        /// <summary>
        /// Null gives Gray, true gives Secondary and false gives FailColor.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast accepts only bool or null.
            bool? isHealthy = (bool?)value;
            return isHealthy == null ? Application.Current?.Resources["Gray"] : isHealthy == true ? Application.Current?.Resources["Secondary"] : Application.Current?.Resources["FailColor"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
