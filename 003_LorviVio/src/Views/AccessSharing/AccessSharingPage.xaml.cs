using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace LorviVio.Views.AccessSharing;

[XamlFilePath("Views/AccessSharing/AccessSharingPage.xaml")]
public partial class AccessSharingPage : ContentPage
{
    /// <summary>
    /// Page layout is built in code by InitializeComponent (AccessSharingPage.Layout.xaml.cs).
    /// </summary>
    public AccessSharingPage()
    {
        // Must run first, or XAML-named elements stay null.
        InitializeComponent();
    }
}
