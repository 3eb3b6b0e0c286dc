/*
 * MAUI content page whose constructor only builds the controls declared in its XAML.
 */
using Microsoft.Maui.Controls;

namespace LorviVio.Views.AccessSharing
{
    public partial class TimeWindowConfigurationPage : ContentPage
    {
        public TimeWindowConfigurationPage()
        {
            InitializeComponent();
        }
    }
}
