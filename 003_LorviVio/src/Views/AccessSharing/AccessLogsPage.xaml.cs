/*
 * A MAUI page whose constructor only loads its XAML-declared content.
 */
using Microsoft.Maui.Controls;

namespace LorviVio.Views.AccessSharing;

public partial class AccessLogsPage : ContentPage
{
	public AccessLogsPage()
	{
		InitializeComponent();
	}
}
