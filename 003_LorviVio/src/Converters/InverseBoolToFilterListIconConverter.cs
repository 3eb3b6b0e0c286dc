using LorviVio.Resources.LanguageResources;

namespace LorviVio.Converters
{
    /// <summary>
    /// Converter which returns the filter list off icon when selected, otherwise the filter list icon.
    /// </summary>
    internal class InverseBoolToFilterListIconConverter : IValueConverter
    {
       
        /// <summary>
        /// Shows the "filter off" icon while filtering is selected, so tapping it suggests clearing
        /// the filter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Non-bool input shows the plain filter icon.
            if (value is not bool isSelected)
                return MauiIcons.Material.Outlined.MaterialOutlinedIcons.FilterList;

            return isSelected ? MauiIcons.Material.Outlined.MaterialOutlinedIcons.FilterListOff : MauiIcons.Material.Outlined.MaterialOutlinedIcons.FilterList;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
