using Microsoft.Maui.Controls;

namespace LorviVio.Views.GeoActions;

/// <summary>
/// Represents the page used to view geo-actions.
/// </summary>
public partial class GeoActionListPage
{
    /// <summary>
    /// Initializes a new instance of the GeoActionListPage class.
    /// </summary>
    public GeoActionListPage()
    {
        // Builds the XAML tree; no BindingContext is set here, so page bindings rely on one
        // supplied elsewhere.
        InitializeComponent();
    }
}
