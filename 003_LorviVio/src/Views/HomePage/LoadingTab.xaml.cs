/*
 * Content view whose constructor loads the layout declared in its XAML.
 */
using LorviVio.Controls.PageContainer;
using Microsoft.Maui.Controls;

namespace LorviVio.Views.HomePage;

public partial class LoadingTab : ContentView
{
    public LoadingTab()
    {
        // Builds the elements declared in the markup.
        InitializeComponent();
    }
}
