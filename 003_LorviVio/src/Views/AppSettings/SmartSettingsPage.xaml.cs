/*
 * Code-behind for a content page whose only work is building its XAML layout.
 */
using Plugin.Fingerprint;
using LorviVio.Controls.PageContainer;
using LorviVio.Converters;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using System.Diagnostics.CodeAnalysis;

namespace LorviVio.Views.AppSettings;

public partial class SmartSettingsPage : ContentPage
{
    public SmartSettingsPage()
	{
        // Builds the XAML-declared controls; named elements stay null until this runs.
        InitializeComponent();

    }
}
