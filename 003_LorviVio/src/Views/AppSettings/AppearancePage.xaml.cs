/*
 * A MAUI page whose constructor only loads its XAML-defined layout.
 */
namespace LorviVio.Views.AppSettings;

public partial class AppearancePage : ContentPage
{
	public AppearancePage()
	{
		// Must run first so elements declared in markup exist before use.
		InitializeComponent();
	}
}
