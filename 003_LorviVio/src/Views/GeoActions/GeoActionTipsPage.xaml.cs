/*
 * A MAUI content page whose constructor only builds its XAML-declared layout.
 */
namespace LorviVio.Views.GeoActions
{
    public partial class GeoActionTipsPage : global::Microsoft.Maui.Controls.ContentPage
    {
        public GeoActionTipsPage()
        {
            InitializeComponent();
        }
    }
}
