/*
 * Code-behind for a content page whose constructor only loads its XAML-declared interface.
 */
namespace LorviVio.Views.SelectionPages;

public partial class ActionStatusSelectionPage : ContentPage
{
    public ActionStatusSelectionPage()
    {
        InitializeComponent();
    }
}
