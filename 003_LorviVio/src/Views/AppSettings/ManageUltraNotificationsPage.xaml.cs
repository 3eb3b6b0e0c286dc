/*
 * Code-behind for a content page; constructing it only loads its XAML-declared layout.
 */
using LorviVio.ViewModels.AppSettings;


namespace LorviVio.Views.AppSettings;

public partial class ManageUltraNotificationsPage : ContentPage
{
    public ManageUltraNotificationsPage()
    {
        InitializeComponent();
    }
}
