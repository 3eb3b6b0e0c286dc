/*
 * Code-behind page whose constructor builds the UI declared in its XAML markup.
 */
namespace LorviVio.Views.AppSettings;

public partial class UserInformationPage : ContentPage
{
	public UserInformationPage()
	{
		InitializeComponent();
	}
}
