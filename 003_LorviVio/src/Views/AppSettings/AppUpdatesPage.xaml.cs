/*
 * Code-behind page whose constructor loads its XAML-declared layout through InitializeComponent.
 */
namespace LorviVio.Views.AppSettings;

public partial class AppUpdatesPage : ContentPage
{
    public AppUpdatesPage()
    {
        InitializeComponent();
    }
}
