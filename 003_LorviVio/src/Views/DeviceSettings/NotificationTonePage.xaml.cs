/*
 * Code-behind for the notification tone page; its constructor only builds the XAML-declared
 * layout.
 */
using Microsoft.Maui.Controls;

namespace LorviVio.Views.DeviceSettings
{
    public partial class NotificationTonePage : ContentPage
    {
        public NotificationTonePage()
        {
            InitializeComponent();
        }
    }
}
