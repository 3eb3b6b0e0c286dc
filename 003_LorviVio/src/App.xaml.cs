/*
 * Applies the configured language first, then loads the XAML components and creates a MauiIcon
 * instance, discarding it.
 */
using LorviVio.Resources.LanguageResources;
using Syncfusion.Licensing;
using MauiIcons.Core;

namespace LorviVio
{
    public partial class App : Application
    {
        public App()
        {
            //SetConfiguredLanguage
            LanguageHelpers.SetConfiguredLanguage();
            InitializeComponent();
            _ = new MauiIcon();
        }
    }
}
