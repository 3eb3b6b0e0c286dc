/*
 * MAUI content page whose constructor builds its layout from the matching XAML.
 */
using Microsoft.Maui.Controls;

namespace LorviVio.Views.GeoActions;

public partial class AddEditGeoActionPage : ContentPage
{
	public AddEditGeoActionPage()
	{
		// Creates the XAML-declared controls, so it must run before anything touches them.
		InitializeComponent();
	}
}
