/*
 * Builds the language selection page from its XAML markup when it is constructed.
 */
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Views.AppSettings;

public partial class LanguageSelectionPage : ContentPage
{
	public LanguageSelectionPage()
	{
		InitializeComponent();
	}
}
