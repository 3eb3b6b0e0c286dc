/*
 * Page code-behind whose constructor only builds its markup-declared content.
 */
namespace LorviVio.Views.DeviceSettings;

public partial class CustomizeActionPage
{
	public CustomizeActionPage()
	{
		// Builds the XAML-defined UI, which doesn't exist before this call.
		InitializeComponent();
	}
}
