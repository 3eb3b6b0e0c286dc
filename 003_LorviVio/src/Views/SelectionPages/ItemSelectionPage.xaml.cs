/*
 * Page code-behind whose constructor only builds the UI declared in its XAML markup.
 */
namespace LorviVio.Views.SelectionPages;

public partial class ItemSelectionPage : ContentPage
{
    public ItemSelectionPage()
    {
        // Without this call the page shows nothing and named XAML elements stay null.
        InitializeComponent();
    }
}
