/*
 * Code-behind page whose constructor only loads its XAML-declared layout.
 */
namespace LorviVio.Views.AppAuthentication;

public partial class AppAuthenticationPage : ContentPage
{
	public AppAuthenticationPage()
	{
		// Generated from the paired XAML file; builds and wires the declared controls.
		InitializeComponent();
	}
}
