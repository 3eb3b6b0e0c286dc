/*
 * Code-behind for a MAUI page whose content is defined in XAML.
 */
using Microsoft.Maui.Controls;

namespace LorviVio.Views.RegistrationJourney;
public partial class NumberVerificationPage : ContentPage
{
	/// <summary>
	/// InitializeComponent loads the XAML-built controls into this page.
	/// </summary>
	public NumberVerificationPage() => InitializeComponent();
}
