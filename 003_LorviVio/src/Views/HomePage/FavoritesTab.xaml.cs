/*
 * A MAUI content view whose constructor only loads its XAML-declared layout.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace LorviVio.Views.HomePage
{
    public partial class FavoritesTab : ContentView
    {
        public FavoritesTab()
        {
            // Must run first so the markup's controls exist.
            InitializeComponent();
        }
    }
}
