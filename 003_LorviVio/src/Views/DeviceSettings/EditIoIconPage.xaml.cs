/*
 * Page code-behind whose constructor only builds the layout declared in markup.
 */
using LorviVio.ViewModels.DeviceSettings;

namespace LorviVio.Views.DeviceSettings;

public partial class EditIoIconPage
{
	public EditIoIconPage()
	{
		InitializeComponent();
	}
}
