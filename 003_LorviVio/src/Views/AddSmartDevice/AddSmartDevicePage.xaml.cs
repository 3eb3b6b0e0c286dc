/*
 * Sets up the add-device page, giving its demo-mode popup and scan results list their templates.
 */
using LorviVio.ViewModels.AddSmartDevice;

namespace LorviVio.Views.AddSmartDevice;

public partial class AddSmartDevicePage : ContentPage
{
    public AddSmartDevicePage()
	{
		InitializeComponent();
		// Must follow InitializeComponent, which creates the named XAML elements used here.
		DemoModePopup.ContentTemplate = new DataTemplate(LoadDataTemplate);
		// Each list item template gets this page through parentValues.
		ScanResultsListView.ItemTemplate = new DataTemplate(new SmartDeviceItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
	}
}
