/*
 * Declares a content page whose constructor only loads its XAML layout.
 */
namespace LorviVio.Views.RegistrationJourney;

public partial class TermsAndConditionsPage : ContentPage
{
	public TermsAndConditionsPage()
	{
		// Must run before any XAML-named control is used.
		InitializeComponent();
	}
}
