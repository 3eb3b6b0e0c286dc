/*
 * Code-behind for a MAUI page whose constructor only loads its XAML markup.
 */
using Microsoft.Maui.Controls;

namespace LorviVio.Views.DeviceSettings
{
    public partial class UltraDeviceNotificationsPage : ContentPage
    {
        public UltraDeviceNotificationsPage()
        {
            InitializeComponent();
        }
    }
}
