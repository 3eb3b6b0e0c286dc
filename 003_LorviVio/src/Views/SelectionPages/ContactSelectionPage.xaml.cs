/*
 * Defines a page with no logic of its own; the constructor only loads its XAML layout.
 */
namespace LorviVio.Views.SelectionPages;

public partial class ContactSelectionPage : ContentPage
{

    public ContactSelectionPage ()
    {
        // Named XAML elements are null until this call runs.
        InitializeComponent ();
    }
}
