/*
 * Code-behind for a tab view whose constructor builds its XAML-defined layout.
 */
namespace LorviVio.Views.HomePage;

public partial class SupportTab : ContentView
{
	public SupportTab()
	{
		InitializeComponent();
	}
}
