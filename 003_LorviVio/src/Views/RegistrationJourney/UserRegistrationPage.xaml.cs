namespace LorviVio.Views.RegistrationJourney;

/// <summary>
/// Page used for user to register a new account
/// </summary>
public partial class UserRegistrationPage
{
    /// <summary>
    /// Bindings resolve against a view model assigned outside this constructor.
    /// </summary>
    public UserRegistrationPage()
    {
        // Must run first so XAML-named elements like EmailEntry exist.
        InitializeComponent();
    }
}
