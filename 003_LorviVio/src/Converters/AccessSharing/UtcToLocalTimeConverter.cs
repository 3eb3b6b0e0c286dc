/*
 * Shifts a DateTimeOffset between UTC and the device's local offset in both binding directions,
 * keeping the same instant; any other value, including null, passes through unchanged so the
 * converter cannot break non-date bindings.
 */
using LorviVio.Resources.LanguageResources;
using System;
using System.Globalization;

namespace LorviVio.Converters.AccessSharing
{
    public class UtcToLocalTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTimeOffset utcTime)
            {
                // Convert UTC time to local device time
                return utcTime.ToLocalTime();
            }
            // A plain DateTime or null lands here and is returned as is, not converted.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTimeOffset localTime)
            {
                // Convert local device time back to UTC time
                return localTime.ToUniversalTime();
            }
            return value;
        }
    }
}
