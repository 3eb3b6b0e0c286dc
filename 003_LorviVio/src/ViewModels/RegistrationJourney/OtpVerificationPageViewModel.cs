/*
 * Drives the code-entry step. Initialize reads the navigation model to build the description text,
 * restores any running resend cooldown, and then moves focus into the PIN stepper. While the page
 * is shown, timer events drive the countdown label and clipboard changes decide whether a paste
 * prompt appears. Verify checks the code, registers, clears the cooldown and picks the next route
 * from the stored terms flag, while Resend asks again for the same number and platform.
 * Subscriptions made in OnAppearing are removed in OnDisappearing, so the two must stay paired.
 */
namespace LorviVio.ViewModels.RegistrationJourney;

using System;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using EnumsNET;
using LorviVio.Constants;
using LorviVio.Events.Otp;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Prism.AppModel;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;

/// <summary>
/// View model for the one-time code step of registration. It verifies the code sent by
/// NumberVerificationPage, registers the device and user, and moves on to the terms and conditions.
/// </summary>
internal partial class OtpVerificationPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    #region Services

    private readonly INavigationService _navigationService;
    private readonly IOtpService _otpService;
    private readonly IEventAggregator _eventAggregator;
    private readonly ITaskManager _taskManager;
    private readonly IAlertService _alertService;
    private readonly ILoggerService _loggerService;

    #endregion Services

    #region Fields

    /// <summary>
    /// Matches PINLength in PinStepper.xaml.
    /// </summary>
    private const int OtpLength = 4;

    [PrismProperty] private string _pageTitle;
    [PrismProperty] private bool _isInitializing;
    [PrismProperty] private string _otpVerificationDescription;
    /// <summary>
    /// Starts as an empty string from the constructor, so the paste-prompt check sees a length of 0
    /// rather than null.
    /// </summary>
    [PrismProperty] private string _otpValue;
    [PrismProperty] private bool _pinStepperSetFocus;
    /// <summary>
    /// Set by a rejected code and cleared by any later change to the entered value.
    /// </summary>
    [PrismProperty] private bool _isInvalid;
    [PrismProperty] private bool _isPastePromptVisible;
    [PrismProperty] private string _otpTryAgainText;
    /// <summary>
    /// Shown by a persisted cooldown or a timer tick, and hidden by the expiry event.
    /// </summary>
    [PrismProperty] private bool _countdownVisible;

    /// <summary>
    /// Null when navigation brought no model; Verify and Resend then return without doing anything.
    /// </summary>
    private OtpVerificationPageNavigationModel _otpVerificationPageNavigationModel;

    #endregion Fields

    #region Constructors

    public OtpVerificationPageViewModel(INavigationService navigationService, IOtpService otpService, IEventAggregator eventAggregator,
        ITaskManager taskManager, IAlertService alertService, ILoggerService loggerService)
    {
        _navigationService = navigationService;
        _otpService = otpService;
        _eventAggregator = eventAggregator;
        _taskManager = taskManager;
        _alertService = alertService;
        _loggerService = loggerService;

        _pageTitle = LanguageResource.OtpVerificationTitle;
        _isInitializing = true;
        _otpValue = "";
        _verifyCommandTapLock = new TapLock();
        _resendOtpCommandTapLock = new TapLock();
    }

    #endregion Constructors

    #region Initializing Events

    public void Initialize(INavigationParameters parameters)
    {
        if (parameters.ContainsKey("OtpVerificationPageNavigationModel"))
        {
            _otpVerificationPageNavigationModel = parameters.GetValue<OtpVerificationPageNavigationModel>("OtpVerificationPageNavigationModel");

            // The platform enum's Description text is passed through LanguageHelpers.Translate,
            // with "" used when it has none; the result fills the placeholder after the phone
            // number.
            string platform = LanguageHelpers.Translate(_otpVerificationPageNavigationModel.OtpPlatform.AsString(EnumFormat.Description) ?? "");
            OtpVerificationDescription = String.Format(LanguageResource.OtpVerificationDescription, _otpVerificationPageNavigationModel.UserFullNumber, platform);
        }

        // A cooldown left over from an earlier request carries on counting down here.
        CountdownVisible = _otpService.CheckPersistedCooldown() > 0;

        // IsInitializing is cleared and focus is requested on the main thread, with the true value
        // set 250 ms after the false one.
        _taskManager.InvokeOnMainThread(() =>
        {
            IsInitializing = false;

            // Dropping the flag first makes sure the stepper sees a change and takes focus.
            PinStepperSetFocus = false;

            _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(250), () =>
            {
                PinStepperSetFocus = true;
            });
        });
    }

    #endregion Initializing Events

    #region Page Lifecycle

    public void OnAppearing()
    {
        // Each appearance subscribes again, so these must be removed in OnDisappearing or handlers
        // would pile up and fire for a hidden page.
        _eventAggregator.GetEvent<OtpTimerTickedEvent>().Subscribe(OtpTimerTickedEventHandler);
        _eventAggregator.GetEvent<OtpTimerExpiredEvent>().Subscribe(OtpTimerExpiredEventHandler);
        Clipboard.Default.ClipboardContentChanged += ClipboardContentChangedHandler;

        // A code copied while the page was hidden raised no handled change event, so the clipboard
        // is checked on every appearance; exceptions are caught inside the check.
        _ = CheckClipboardForOtp();
    }

    public void OnDisappearing()
    {
        _eventAggregator.GetEvent<OtpTimerTickedEvent>().Unsubscribe(OtpTimerTickedEventHandler);
        _eventAggregator.GetEvent<OtpTimerExpiredEvent>().Unsubscribe(OtpTimerExpiredEventHandler);
        Clipboard.Default.ClipboardContentChanged -= ClipboardContentChangedHandler;
    }

    #endregion Page Lifecycle

    #region Pages Commands

    #region Verify Command

    [PrismTapLockCommand]
    private async Task VerifyCommandHandler()
    {
        if (_otpVerificationPageNavigationModel == null)
        {
            return;
        }

        // Only full internet access passes; local-only, constrained or no access shows the alert.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await _alertService.DisplayAlert(LanguageResource.OtpVerificationTitle, LanguageResource.InternetAccessRequired, LanguageResource.Ok);
            return;
        }

        var model = _otpVerificationPageNavigationModel;

        // A wrong code marks the entry invalid and stops, leaving the cooldown and navigation
        // untouched.
        if (!await _otpService.VerifyOtp(model.UserFullNumber, OtpValue))
        {
            IsInvalid = true;
            return;
        }

        // RegisterDevice shows its own alert when it fails.
        if (!await _otpService.RegisterDevice(model.UserFullNumber, model.CountryCode, model.UserEmail, model.UserName,
                model.MarketingConsent, model.TechnicalBulletinsConsent))
        {
            return;
        }

        // Cleared only after both verification and registration succeed, so any failure keeps a
        // running resend cooldown.
        _otpService.ClearCooldown();

        // A number change from settings has accepted the terms already; a new registration goes
        // through them before reaching the home shell.
        string route = Preferences.Get(PreferenceConstants.TermsAndConditionsAcceptedKey, false)
            ? "/NavigationPage/HomeShell"
            : "/NavigationPage/TermsAndConditionsPage";

        // The absolute route, starting with "/", replaces the whole navigation stack, so the user
        // cannot go back to this page.
        await _taskManager.InvokeOnMainThreadAsync(async () =>
        {
            await _navigationService.NavigateAsync(route);
        });
    }

    #endregion Verify Command

    #region Otp Value Changed Command

    [PrismCommand]
    private void OtpValueChangedCommandHandler(string otpValue)
    {
        IsInvalid = false;

        // Only a non-empty value hides the paste prompt; clearing the entry leaves the prompt as
        // it was.
        if (!String.IsNullOrEmpty(otpValue))
        {
            IsPastePromptVisible = false;
        }
    }

    #endregion Otp Value Changed Command

    #region Paste Otp Command

    [PrismCommand]
    private async Task PasteOtpCommandHandler()
    {
        string otp = await GetOtpFromClipboard();

        // The prompt is hidden whether or not a valid code was found.
        IsPastePromptVisible = false;

        // The stepper runs VerifyCommand once it holds a full code.
        if (otp != null)
        {
            // The bound stepper receives the pasted code through OtpValue.
            OtpValue = otp;
        }
    }

    #endregion Paste Otp Command

    #region Resend Otp Command

    [PrismTapLockCommand]
    private async Task ResendOtpCommandHandler()
    {
        if (_otpVerificationPageNavigationModel == null)
        {
            return;
        }

        // Same connectivity rule as Verify: anything short of full internet access shows the
        // alert.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await _alertService.DisplayAlert(LanguageResource.OtpVerificationTitle, LanguageResource.InternetAccessRequired, LanguageResource.Ok);
            return;
        }

        // During the cooldown RequestOtp sends nothing and returns false.
        await _otpService.RequestOtp(_otpVerificationPageNavigationModel.UserFullNumber, _otpVerificationPageNavigationModel.OtpPlatform);
    }

    #endregion Resend Otp Command

    #region Back To Capture Number Command

    [PrismCommand]
    private async Task BackToCaptureNumberCommandHandler()
    {
        // NumberVerificationPage is still below this page and keeps what was entered.
        await _navigationService.GoBackAsync();
    }

    #endregion Back To Capture Number Command

    #endregion Pages Commands

    #region Event Handlers

    /// <summary>
    /// The remaining seconds fill the OtpAlreadySent format, and every tick makes the countdown
    /// visible again.
    /// </summary>
    private void OtpTimerTickedEventHandler(int otpTimerSeconds)
    {
        OtpTryAgainText = String.Format(LanguageResource.OtpAlreadySent, otpTimerSeconds);
        CountdownVisible = true;
    }

    private void OtpTimerExpiredEventHandler()
    {
        CountdownVisible = false;
    }

    private void ClipboardContentChangedHandler(object sender, EventArgs e)
    {
        // Discarded task; CheckClipboardForOtp catches and logs its own exceptions.
        _ = CheckClipboardForOtp();
    }

    #endregion Event Handlers

    #region Private Methods

    /// <summary>
    /// Reads the clipboard, then sets the prompt on the main thread; if reading throws, the
    /// exception is logged and the prompt keeps its previous value.
    /// </summary>
    private async Task CheckClipboardForOtp()
    {
        try
        {
            bool hasOtp = await GetOtpFromClipboard() != null;

            _taskManager.InvokeOnMainThread(() =>
            {
                // Shows only while fewer than four digits are entered: with "12" entered and
                // "4821" on the clipboard it shows, but with "4821" entered it does not.
                IsPastePromptVisible = hasOtp && OtpValue != null && OtpValue.Length < OtpLength;
            });
        }
        catch (Exception ex)
        {
            _loggerService.LogException(ex.Message, ex);
        }
    }

    /// <summary>
    /// The clipboard text when it is a whole code, else null.
    /// </summary>
    private static async Task<string> GetOtpFromClipboard()
    {
        // Returns null at once when there is no text, without reading the clipboard.
        if (!Clipboard.Default.HasText)
        {
            return null;
        }

        string text = (await Clipboard.Default.GetTextAsync())?.Trim();

        // The trimmed text must be exactly four characters, all digits: " 4821 " gives "4821",
        // while "482" or "48a1" give null.
        return text != null && text.Length == OtpLength && text.All(char.IsDigit) ? text : null;
    }

    #endregion Private Methods
}
