/*
 * MAUI content page whose controls come entirely from its XAML markup.
 */
namespace LorviVio.Views.AccessSharing
{
	public partial class AccessDurationPage : global::Microsoft.Maui.Controls.ContentPage
	{
		public AccessDurationPage()
		{
			// Builds the XAML-declared controls; named elements stay unset until this runs.
			InitializeComponent();
		}
	}
}
