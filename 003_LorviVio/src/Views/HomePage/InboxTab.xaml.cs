/*
 * Code-behind for the inbox tab view, whose constructor only builds the layout declared in XAML.
 */
using CommunityToolkit.Maui.Behaviors;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Enums;
using LorviVio.Resources.LanguageResources;
using LorviVio.ViewModels.HomePage;
using Syncfusion.Maui.ListView;

namespace LorviVio.Views.HomePage;

public partial class InboxTab : ContentView
{
    public InboxTab()
    {
        // Builds the XAML tree, so named elements stay null until this call runs.
        InitializeComponent();
    }
}
