/*
 * A content page whose constructor only builds the layout declared in its XAML.
 */
using LorviVio.Resources.LanguageResources;
using LorviVio.Enums;

namespace LorviVio.Views.AppSettings;

public partial class AboutPage : ContentPage
{
    public AboutPage()
    {

        // Named XAML elements stay unset until this call creates them.
        InitializeComponent();		
	}
}
