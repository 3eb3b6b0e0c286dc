/*
 * Code-behind for a XAML content page whose constructor builds the page from its markup.
 */
using LorviVio.Controls.PageContainer;
using LorviVio.Controls.SettingControls;
using LorviVio.Controls.TapLockButton;
using LorviVio.Converters;
using LorviVio.Resources.LanguageResources;
using LorviVio.ViewModels.AccessSharing;

namespace LorviVio.Views.AccessSharing;

public partial class AddEditSharedAccessPage : ContentPage
{
    public AddEditSharedAccessPage()
    {
        // Must run before other setup, since elements named in the XAML stay null until this call
        // creates them.
        InitializeComponent();
    }
}
