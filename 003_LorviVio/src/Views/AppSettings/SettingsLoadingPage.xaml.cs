using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Media;
using Microsoft.Maui.Platform;
using LorviVio.Controls.FixedFontSizeLabel;
using LorviVio.Constants;
using LorviVio.Enums;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using System.Diagnostics.CodeAnalysis;

namespace LorviVio.Views.AppSettings;

public partial class SettingsLoadingPage : ContentPage
{
	/// <summary>
	/// Hides the navigation bar and back button, so this page offers no way back. The title label
	/// binds to Title on the BindingContext, which SettingsLoadingPageViewModel sets.
	/// </summary>
	public SettingsLoadingPage()
	{
		// The activity indicator starts running from markup and is never stopped here.
		InitializeComponent();
	}
}
