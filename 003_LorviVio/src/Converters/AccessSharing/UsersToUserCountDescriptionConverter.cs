using LorviVio.Resources.LanguageResources;
using System.Collections;
using System.Globalization;

namespace LorviVio.Converters.AccessSharing
{
    /// <summary>
    /// Describes how many users a share has, e.g. "3 Users". An empty or missing list gives NoUsers.
    /// </summary>
    public class UsersToUserCountDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not ICollection users || users.Count == 0)
                return LanguageResource.NoUsers;

            return $"{users.Count} {LanguageResource.Users}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
