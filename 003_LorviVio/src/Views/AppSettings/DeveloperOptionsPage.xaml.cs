/*
 * Code-behind for a content page whose constructor only builds its XAML-declared layout.
 */
using LorviVio.ViewModels.AppSettings;

namespace LorviVio.Views.AppSettings;

public partial class DeveloperOptionsPage : ContentPage
{
    public DeveloperOptionsPage()
    {
        InitializeComponent();
    }
}
