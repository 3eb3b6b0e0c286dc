/*
 * Code-behind for a content page whose constructor only loads the layout declared in its XAML.
 */
using CommunityToolkit.Maui.Media;
using LorviVio.Controls.PageContainer;
using LorviVio.Resources.LanguageResources;
using System.Diagnostics.CodeAnalysis;

namespace LorviVio.Views.AppSettings;

public partial class TextToSpeechPage : ContentPage
{
    public TextToSpeechPage()
	{
        InitializeComponent();
	}
}
