/*
 * Code-behind page whose constructor only builds its compiled XAML layout.
 */
namespace LorviVio.Views.RegistrationJourney;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DataDeclarationPage
{
	public DataDeclarationPage() => this.InitializeComponent();
}
