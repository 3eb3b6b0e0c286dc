/*
 * Each toggle builds a UserAuthenticationModel holding only the one switch it flips, plus
 * ShowPinPagePopUp, passes it to SetAuthenticationConfiguration, and then rereads the stored
 * configuration. The switches therefore show what was stored, not what was tapped. Enabling
 * biometrics or PIN first makes sure a PIN exists, and nothing is saved if that step fails.
 * Initialize loads once on a background task and then clears IsInitializing.
 */
using BoilerplateGenerator;
using LorviVio.Enums.Security;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Security;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.AppSettings
{
    /// <summary>
    /// App lock settings: PIN and biometrics, when to ask, and changing the PIN. Every change goes
    /// through IUserAuthenticationService and the switches are then read back from the stored
    /// configuration.
    /// </summary>
    partial class SecurityPageViewModel : BindableBase, IInitialize
    {
        #region --- Private ---

        private readonly ITaskManager _taskManager;
        private readonly IUserAuthenticationService _userAuthenticationService;

        #endregion

        #region --- Properties ---

        [PrismProperty]
        private bool _isInitializing;

        [PrismProperty]
        private bool _isAuthenticateViaBiometricsEnabled;

        [PrismProperty]
        private bool _isAuthenticateViaPinEnabled;

        [PrismProperty]
        private bool _isAuthenticateOnAppStartupEnabled;

        [PrismProperty]
        private bool _isAuthenticateOnActionSentEnabled;

        /// <summary>
        /// True when the stored configuration holds a non-empty PIN. Enabling biometrics or PIN
        /// asks for a new PIN only when this is false.
        /// </summary>
        [PrismProperty]
        private bool _pinCodeSet;

        #endregion

        #region --- Constructor ---

        public SecurityPageViewModel(ITaskManager taskManager, IUserAuthenticationService userAuthenticationService)
        {
            _taskManager = taskManager;
            _userAuthenticationService = userAuthenticationService;
            _isInitializing = true;

            _setAuthenticationPinCommandTapLock = new TapLock();
        }

        #endregion

        #region --- Overrides ---

        public void Initialize(INavigationParameters parameters)
        {
            Task.Run(async () =>
            {
                // The configuration is loaded before IsInitializing is cleared. Both updates are
                // posted to the main thread.
                await LoadAuthenticationConfiguration();

                _taskManager.InvokeOnMainThread(() =>
                {
                    IsInitializing = false;
                });
            });
        }

        #endregion

        #region --- Commands ---

        [PrismCommand]
        private async Task ToggleAuthenticateViaBiometricsCommandHandler()
        {
            // The new state is the opposite of what is shown, and the stored state decides the
            // final display.
            bool enable = !IsAuthenticateViaBiometricsEnabled;

            // Turning biometrics on when they are unavailable returns without saving or any
            // message. Turning them off skips this check.
            if (enable && !await _userAuthenticationService.IsBiometricsAvailable())
            {
                return;
            }

            // Among the switches, only FingerprintEnabled is filled in.
            var authenticationModel = new UserAuthenticationModel { FingerprintEnabled = enable, ShowPinPagePopUp = true };

            // A failed fingerprint falls back to the PIN, and with no PIN nothing is asked at all,
            // so a PIN is set first.
            if (enable && !await SetNewPinIfMissing(authenticationModel))
            {
                return;
            }

            await _userAuthenticationService.SetAuthenticationConfiguration(authenticationModel);
            await LoadAuthenticationConfiguration();
        }

        [PrismCommand]
        private async Task ToggleAuthenticateViaPinCommandHandler()
        {
            bool enable = !IsAuthenticateViaPinEnabled;

            // Turning the PIN off skips the PIN step and saves right away.
            var authenticationModel = new UserAuthenticationModel { PinEnabled = enable, ShowPinPagePopUp = true };

            if (enable && !await SetNewPinIfMissing(authenticationModel))
            {
                return;
            }

            await _userAuthenticationService.SetAuthenticationConfiguration(authenticationModel);
            await LoadAuthenticationConfiguration();
        }

        [PrismCommand]
        private async Task ToggleAuthenticateOnAppStartupCommandHandler()
        {
            // Startup and action-sent prompts need no PIN check before they are saved.
            await _userAuthenticationService.SetAuthenticationConfiguration(new UserAuthenticationModel
            {
                RequestAuthOnAppStartup = !IsAuthenticateOnAppStartupEnabled,
                ShowPinPagePopUp = true
            });
            await LoadAuthenticationConfiguration();
        }

        [PrismCommand]
        private async Task ToggleAuthenticateOnActionSentCommandHandler()
        {
            await _userAuthenticationService.SetAuthenticationConfiguration(new UserAuthenticationModel
            {
                RequestAuthOnActivationSent = !IsAuthenticateOnActionSentEnabled,
                ShowPinPagePopUp = true
            });
            await LoadAuthenticationConfiguration();
        }

        [PrismTapLockCommand]
        private async Task SetAuthenticationPinCommandHandler()
        {
            // The reload afterwards updates PinCodeSet from the stored configuration.
            await _userAuthenticationService.ChangePin();
            await LoadAuthenticationConfiguration();
        }

        #endregion

        #region --- Private helpers ---

        /// <summary>
        /// With no stored PIN, asks for a new one (ChangePin asks twice) and puts it in the model,
        /// so saving the model does not ask for it again. False when no PIN was set.
        /// </summary>
        private async Task<bool> SetNewPinIfMissing(UserAuthenticationModel authenticationModel)
        {
            // With a PIN already stored, the model's Pin is left unset.
            if (PinCodeSet)
            {
                return true;
            }

            UserAuthenticationResultModel pinResult = await _userAuthenticationService.ChangePin();

            // Any status other than success leaves the model unchanged and stops the caller from
            // saving.
            if (pinResult.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
            {
                return false;
            }

            authenticationModel.Pin = pinResult.AuthenticationPin;
            return true;
        }

        private async Task LoadAuthenticationConfiguration()
        {
            UserAuthenticationModel configuration = await _userAuthenticationService.GetAuthenticationConfiguration();

            _taskManager.InvokeOnMainThread(() =>
            {
                // The stored flags are nullable, so null reads as off.
                IsAuthenticateViaBiometricsEnabled = configuration.FingerprintEnabled == true;
                IsAuthenticateViaPinEnabled = configuration.PinEnabled == true;
                IsAuthenticateOnAppStartupEnabled = configuration.RequestAuthOnAppStartup == true;
                IsAuthenticateOnActionSentEnabled = configuration.RequestAuthOnActivationSent == true;
                PinCodeSet = !string.IsNullOrEmpty(configuration.Pin);
            });
        }

        #endregion
    }
}
