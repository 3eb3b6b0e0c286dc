/*
 * Code-behind for a XAML page whose constructor only loads its markup.
 */
namespace LorviVio.Views.AccessSharing
{
    public partial class ManageSharedUsersPage : ContentPage
    {
        public ManageSharedUsersPage()
        {
            InitializeComponent();
        }
    }
}
