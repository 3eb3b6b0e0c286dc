namespace LorviVio.ViewModels.RegistrationJourney;

using BoilerplateGenerator;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;


#if ANDROID
using Microsoft.Maui.Storage;
#endif

internal partial class AppPinPageViewModel : BindableBase, IInitialize
{
    #region Fields

    private readonly INavigationService _navigationService;

    [PrismProperty] private string _pin;
    private bool _appPinLockout;
    private int _attempts;

    #endregion Fields

    #region Constructors

    public AppPinPageViewModel(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    #endregion Constructors

    #region Initializing Events

    public void Initialize(INavigationParameters parameters)
    {
#if ANDROID
        _appPinLockout = Preferences.Get("AppPinLockout", false);
#endif
    }

    #endregion Initializing Events

    #region Pages Commands

    #region Pin Entry Data Changed Command

    [PrismCommand]
    private void PinEntryDataChangedHandler()
    {
        if (_appPinLockout)
        {
            return;
        }

        if (Pin.Length != 4)
        {
            return;
        }

        if (_attempts <= 5)
        {
            if (Pin.Equals("1967"))
            {
#if ANDROID
                _appPinLockout = Preferences.Get("AppPinLockout", false);
#endif
                _navigationService.NavigateAsync("/NavigationPage/DataDeclarationPage");
            }

            _attempts++;
        }
        else
        {
            _appPinLockout = true;
#if ANDROID
            Preferences.Set("AppPinLockout", true);
#endif
        }
    }

    #endregion Pin Entry Data Changed Command

    #endregion Pages Commands
}
