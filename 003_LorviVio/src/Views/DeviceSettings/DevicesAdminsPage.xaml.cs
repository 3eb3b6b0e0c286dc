/*
 * Code-behind with no logic of its own; the page's content comes from its XAML.
 */
namespace LorviVio.Views.DeviceSettings;

public partial class DevicesAdminsPage : ContentPage
{
	public DevicesAdminsPage()
	{
		// Builds the controls declared in the XAML; named elements are null until this runs.
		InitializeComponent();
	}
}
