/*
 * Page whose constructor only builds the user interface declared in its XAML.
 */
namespace LorviVio.Views.AppSettings;

public partial class UltraSettingsPage : ContentPage
{
	public UltraSettingsPage()
	{
		// Builds the XAML-declared controls; named elements are null until this runs.
		InitializeComponent();
	}
}
