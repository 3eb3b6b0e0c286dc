/*
 * Code-behind for a XAML content page with no logic of its own.
 */
namespace LorviVio.Views.GeoActions;

public partial class SearchOnMapPage : ContentPage
{
    public SearchOnMapPage()
    {
        // Builds the controls declared in the page's XAML markup.
        InitializeComponent();
    }
}
