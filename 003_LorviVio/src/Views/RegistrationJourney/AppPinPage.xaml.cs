/*
 * Code-behind for a XAML content page; its constructor only builds the markup-defined UI.
 */
using CommunityToolkit.Maui.Behaviors;
using LorviVio.Controls.FixedFontSizeEntry;
using LorviVio.Enums;

namespace LorviVio.Views.RegistrationJourney;

public partial class AppPinPage : ContentPage
{
    public AppPinPage()
	{
		InitializeComponent();
	}
}
