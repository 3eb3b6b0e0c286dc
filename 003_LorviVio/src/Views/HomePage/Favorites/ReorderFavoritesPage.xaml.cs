/*
 * Page code-behind whose constructor only loads its XAML layout; DoNotNotify keeps PropertyChanged
 * weaving off this class.
 */
using LorviVio.ViewModels.HomePage.FavoritesTab;
using PropertyChanged;

namespace LorviVio.Views.HomePage.Favorites;

[DoNotNotify]
public partial class ReorderFavoritesPage : ContentPage
{
	public ReorderFavoritesPage()
	{
		InitializeComponent();
	}
}
