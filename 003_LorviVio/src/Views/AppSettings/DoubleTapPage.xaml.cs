/*
 * A page with no logic of its own beyond loading its markup.
 */
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Views.AppSettings;

public partial class DoubleTapPage : ContentPage
{

	public DoubleTapPage()
	{
		// Builds the controls declared in the page's XAML.
		InitializeComponent();
	}

}
