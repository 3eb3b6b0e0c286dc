using LorviVio.Resources.LanguageResources;
using System.ComponentModel;

namespace LorviVio.Converters
{
    /// <summary>
    /// Converter which translates the description attribute of an enum value.
    /// Falls back to the enum value name when no description is set.
    /// </summary>
    public class EnumDescriptionToLanguageResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value must be an enum; the cast throws for anything else.
            return LanguageHelpers.Translate(GetEnumDescription((Enum)value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        /// <summary>
        /// Reads the DescriptionAttribute of the enum member and falls back to the member name when
        /// none is set.
        /// </summary>
        private static string GetEnumDescription(Enum value)
        {
            // Looks up the field by the value's name, so a value that matches no declared member
            // has no field to read.
            var attributes = value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            if (attributes != null && attributes.Any())
                return attributes.First().Description;

            return value.ToString();
        }
    }
}
