/*
 * Holds one shared item template for the favorites tab.
 */
namespace LorviVio.Views.HomePage;
partial class FavoritesTab
{
	/// <summary>
	/// Each item built from it gets a new, empty vertical stack.
	/// </summary>
	private static readonly Microsoft.Maui.Controls.DataTemplate FavoriteItemTemplate =
		new Microsoft.Maui.Controls.DataTemplate(() => new Microsoft.Maui.Controls.VerticalStackLayout());
}
