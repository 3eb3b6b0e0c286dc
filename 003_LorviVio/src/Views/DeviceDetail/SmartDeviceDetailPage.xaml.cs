/*
 * MAUI page code-behind whose constructor only builds its XAML-declared controls.
 */
using Microsoft.Maui.Controls;

namespace LorviVio.Views.DeviceDetail;

public partial class SmartDeviceDetailPage : ContentPage
{
    public SmartDeviceDetailPage()
    {
        InitializeComponent();
    }
}
