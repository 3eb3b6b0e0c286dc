using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Extensions;

namespace LorviVio.Views.HomePage;

public partial class DevicesTab : ContentView
{
    /// <summary>
    /// Cards find their tap command on an ancestor whose BindingContext is DevicesTabViewModel.
    /// </summary>
    public DevicesTab()
	{
		InitializeComponent();
		// The type filter lists each device type by its description.
		DevicesFilterList.ItemTemplate = new DataTemplate(() => new DescriptionItemTemplate().LoadDataTemplate());
		DevicesFilterList.SelectedItemTemplate = CreateDeviceDescriptionTemplate();
	}
}
