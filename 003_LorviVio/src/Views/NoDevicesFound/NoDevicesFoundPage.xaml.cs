/*
 * Page code-behind whose only work is building its interface from XAML.
 */
using LorviVio.ViewModels.NoDevicesFound;

namespace LorviVio.Views.NoDevicesFound;

public partial class NoDevicesFoundPage : ContentPage
{
    public NoDevicesFoundPage()
    {
        InitializeComponent();
    }
}
