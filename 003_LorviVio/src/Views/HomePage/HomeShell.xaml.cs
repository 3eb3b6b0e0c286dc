using LorviVio.Resources.LanguageResources;

namespace LorviVio.Views.HomePage;

/// <summary>
/// Shell class for the home page.
/// </summary>
public partial class HomeShell
{
    /// <summary>
    /// Initializes a new instance of the <see cref="HomeShell"/> class.
    /// </summary>
    public HomeShell()
    {
        // Builds the XAML tree, including the tab regions the region manager fills by name.
        InitializeComponent();
    }
}
