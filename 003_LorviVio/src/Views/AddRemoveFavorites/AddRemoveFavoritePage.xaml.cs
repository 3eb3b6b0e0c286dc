/*
 * Code-behind for a XAML page whose constructor only builds the markup-declared controls.
 */
using LorviVio.Controls.ActionStatusFrame;

namespace LorviVio.Views.AddRemoveFavorites;

public partial class AddRemoveFavoritePage : ContentPage
{
	public AddRemoveFavoritePage()
	{
		InitializeComponent();
	}
}
