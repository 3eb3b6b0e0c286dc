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
	}
}
