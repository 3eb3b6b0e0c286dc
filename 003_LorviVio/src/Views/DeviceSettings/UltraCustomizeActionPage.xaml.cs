namespace LorviVio.Views.DeviceSettings
{
    using LorviVio.Controls.AbsorbTap;
    using LorviVio.Controls.FormControls;
    using LorviVio.Controls.IconInCircle;
    using LorviVio.Controls.PageContainer;
    using LorviVio.Enums;
    using LorviVio.Resources.LanguageResources;
    using MauiIcons.Material.Outlined;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Shapes;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Layouts;

    /// <summary>
    /// The Page Class
    /// </summary>
    public partial class UltraCustomizeActionPage : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UltraCustomizeActionPage"/> class.
        /// </summary>
        public UltraCustomizeActionPage()
        {
            // Builds the tree declared in the XAML; it must run first, since until then the
            // bindings to the view model, such as SelectedActivation and the Edit commands, are
            // not attached.
            this.InitializeComponent();
        }
    }
}
