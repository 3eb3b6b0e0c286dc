/*
 * Holds two converters: one picks a tab colour from a selected flag and the platform theme, and
 * one unwraps a Syncfusion list view tap into its data item. The tab colours are read from four
 * application resources on every call, so a theme change shows the next time the binding converts.
 */
namespace LorviVio.Converters
{
    /// <summary>
    /// Color converter used to convert selected tab state (true/false) to
    /// color.
    /// </summary>
    internal class SelectedTabToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // TryGetValue leaves the variable null when a key is absent, so a missing colour comes
            // back as null instead of throwing.
            Application.Current.Resources.TryGetValue("SelectedTabColorLight", out object? lightColorForSelected);
            Application.Current.Resources.TryGetValue("SelectedTabColorDark", out object? darkColorForSelected);
            Application.Current.Resources.TryGetValue("UnselectedTabColorLight", out object? lightColorForUnSelected);
            Application.Current.Resources.TryGetValue("UnselectedTabColorDark", out object? darkColorForUnSelected);
            // Any theme other than Light, including Unspecified, uses the dark colours in both
            // branches below.
            AppTheme appTheme = Microsoft.Maui.Controls.Application.Current.PlatformAppTheme;

            // Non-bool input counts as unselected and always gets the light unselected colour,
            // whatever the theme.
            if (value is not bool isSelected)
                return lightColorForUnSelected;

            if (isSelected == false)
            {
                if (appTheme == AppTheme.Light)
                {
                    return lightColorForUnSelected;
                }
                else
                {
                    return darkColorForUnSelected;
                }
            }

            if (appTheme != AppTheme.Light)
            {
                return darkColorForSelected;
            }
            else
            {
                return lightColorForSelected;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the inverse of the given flag; unboxing throws for null or a non-bool.
            return !(bool)value;
        }
    }

    /// <summary>
    /// Converter which extracts the tapped data item from list view item tapped event arguments.
    /// </summary>
    public class SfListItemTappedToItemTappedEventArgs : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything other than Syncfusion tap arguments throws ArgumentException instead of
            // returning a fallback, so a wrongly wired binding stops at the first tap.
            if (value is not Syncfusion.Maui.ListView.ItemTappedEventArgs itemTapped)
            {
                throw new ArgumentException("Expected value to be of type ItemTappedEventArgs", nameof(value));
            }

            return itemTapped.DataItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
