/*
 * Code-behind for a MAUI page whose layout is defined in its paired XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using LorviVio.Controls.PageContainer;
using LorviVio.Controls.SearchBarFrame;
using LorviVio.Controls.SettingControls;
using LorviVio.Resources.LanguageResources;
using Syncfusion.Maui.ListView;

namespace LorviVio.Views.AppSettings;

public partial class AppSettingsPage : ContentPage
{
    
    public AppSettingsPage()
    {
		// Builds the XAML-defined elements; named controls are null until this runs.
		InitializeComponent();
    }
}
