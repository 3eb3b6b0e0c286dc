/*
 * A MAUI content page whose constructor builds the layout declared in its paired XAML.
 */
using MauiIcons.Material.Outlined;

namespace LorviVio.Views.AppSettings;
public partial class BackupManagementPage : ContentPage
{
	public BackupManagementPage()
	{
		// This must run first, because controls named in the XAML are null until it completes.
		InitializeComponent();
	}
}
