/*
 * MAUI content page whose constructor builds its XAML-declared user interface through
 * InitializeComponent.
 */
namespace LorviVio.Views.RegistrationJourney
{
    public partial class OtpVerificationPage : global::Microsoft.Maui.Controls.ContentPage
    {
        
        public OtpVerificationPage()
        {
            InitializeComponent();
        }
    }
}
