/*
 * Builds a data template whose factory creates a fresh DemoDeviceFrame for each item, binds its
 * Device to that item and its Command to the page view model's tap command, and wraps it in a
 * ViewCell.
 */
using LorviVio.Controls.DeviceFrame;
using LorviVio.ViewModels.AddSmartDevice;

namespace LorviVio.Views.AddSmartDevice;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddSmartDevicePage : ContentPage
{
    private DataTemplate DataTemplate()
    {
        DataTemplate template = new(() =>
        {
            var demoDeviceFrame = new DemoDeviceFrame()
            {
                Margin = new Thickness(5, 5, 5, 5)
            };

            demoDeviceFrame.SetBinding(DemoDeviceFrame.DeviceProperty, ".");
            // The item's binding context is the device, so the command is found by walking up to
            // the ancestor whose binding context is an AddSmartDevicePageViewModel.
            demoDeviceFrame.SetBinding(DemoDeviceFrame.CommandProperty, new Binding
            {
                Source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(AddSmartDevicePageViewModel)),
                Path = nameof(AddSmartDevicePageViewModel.DemoDeviceTappedCommand)
            });

            return new ViewCell { View = demoDeviceFrame };
        });

        return template;
    }
}
