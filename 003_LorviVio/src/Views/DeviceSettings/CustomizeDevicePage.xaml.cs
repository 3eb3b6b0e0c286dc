/*
 * Constructs the page by loading its XAML-declared controls.
 */
namespace LorviVio.Views.DeviceSettings;

public partial class CustomizeDevicePage
{
	public CustomizeDevicePage()
	{
		// Named controls stay null until this runs.
		InitializeComponent();
	}
}
