/*
 * Builds the one-line summary of the users who share access. An empty list gives a localized
 * placeholder, a single user gives that user's full name, and longer lists are joined by
 * BuildUserSummaryString.
 */
using LorviVio.Models.AccessSharing;
using LorviVio.Resources.LanguageResources;
using System.Globalization;
using System.Text;

namespace LorviVio.Converters.AccessSharing
{
    internal class SharedAccessUserModelsToUserSummaryConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // The value must be a List of SharedAccessUserModel; any other type throws at the
            // cast.
            var users = (List<SharedAccessUserModel>)value;

            switch (users.Count)
            {
                case 0:
                    return LanguageResource.NoUsers;
                case 1:
                    return users.First().Name;
                default:
                    return BuildUserSummaryString(users);
            }
        }

        private static string BuildUserSummaryString(IReadOnlyList<SharedAccessUserModel> users)
        {
            var stringBuilder = new StringBuilder();

            int userCount = users.Count;
            // With three or more users, each name is cut to its first space-separated part.
            // Exactly two users keep their full names.
            bool multipleUsers = userCount > 2;

            for (int i = 0; i < userCount; i++)
            {
                // At most nine names are written, and the users from index 9 onward are counted
                // instead. For example, 12 users give nine names then " and 3 others", and 10
                // users give " and 1 other".
                if (i == 9)
                {
                    if (userCount - i == 1)
                    {
                        stringBuilder.Append($" {LanguageResource.And} {userCount - i} {LanguageResource.Other}");
                    }
                    else
                    {
                        stringBuilder.Append($" {LanguageResource.And} {userCount - i} {LanguageResource.Others}");
                    }
                    break;
                }

                string userName = users[i].Name;

                if (multipleUsers)
                {
                    string[] nameParts = userName.Split(' ');
                    if (nameParts.Length > 0)
                    {
                        userName = nameParts[0];
                    }
                }

                // Names after the first are separated by commas, except the last user, who is
                // preceded by the localized "and". When the list is cut at nine, the ninth name
                // still gets a comma.
                if (i > 0)
                {
                    stringBuilder.Append(i == userCount - 1 ? $" {LanguageResource.And} " : ", ");
                }

                stringBuilder.Append(userName);
            }

            return stringBuilder.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
