/*
 * Code-behind for a MAUI page whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using LorviVio.Helpers;
using LorviVio.ViewModels.DeviceSettings;

namespace LorviVio.Views.DeviceSettings
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class
        DeviceSettingsPage
        :
        ContentPage
    {
        public
            DeviceSettingsPage ()
        {
            // Creates the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent ();
        }
    }
}
