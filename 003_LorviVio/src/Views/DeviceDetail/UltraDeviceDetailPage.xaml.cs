/*
 * Code-behind for a XAML page whose only logic is loading its markup.
 */
using CommunityToolkit.Maui.Views;
using Syncfusion.Maui.Popup;
using PINView.Maui;
using MauiIcons.Material.Outlined;

namespace LorviVio.Views.DeviceDetail;

public partial class UltraDeviceDetailPage : ContentPage
{
	public UltraDeviceDetailPage()
	{
		// Without this call the page's XAML controls are never created.
		InitializeComponent();
	}
}
