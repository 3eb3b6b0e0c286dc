/*
 * Code-behind for a MAUI content page; its constructor only loads the interface declared in the
 * page's XAML.
 */
using LorviVio.Controls.SettingControls;
using LorviVio.Enums;
using LorviVio.ViewModels.AppSettings;

namespace LorviVio.Views.AppSettings;

public partial class DefaultHomeTabPage : ContentPage
{
    public DefaultHomeTabPage()
    {
        InitializeComponent();
    }
}
