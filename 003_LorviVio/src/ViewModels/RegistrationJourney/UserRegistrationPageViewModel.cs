/*
 * View model for a registration page that collects a user name, an email and two consent flags,
 * then moves to "NumberVerificationPage" with them packed in a
 * NumberVerificationPageNavigationModel. The Apple and Google sign-in commands can prefill the
 * name and email. A save starts from SaveCommand or when the email entry completes and validation
 * passes. Both routes go through SaveCommandHandlerTapLock, so only one save runs at a time.
 * Validation relies on IsUserNameValid and IsUserEmailValid, which this class only ever defaults
 * to false, never to true.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using LorviVio.Services;
using LorviVio.Models.Navigation;
using Prism.Behaviors;
using LorviVio.Interfaces;
using System;
using System.Threading.Tasks;
using LorviVio.Utilities;
using LorviVio.Models;
using LorviVio.Models.GoogleSignin;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace LorviVio.ViewModels.RegistrationJourney
{
    internal class UserRegistrationPageViewModel : BindableBase, INavigatedAware, IInitialize
    {
        private readonly INavigationService _navigationService;
        private readonly LoggerService _loggerService;
        private readonly ITaskManager _taskManager;
        private readonly ISignInService _signInService;

        /// <summary>
        /// Starts true and is cleared by Initialize once the platform check has run.
        /// </summary>
        bool _isInitializing;
        string _userName;
        string _userEmail;
        bool _userNameSetFocus;
        bool _userEmailSetFocus;
        bool _isSingleSignOnVisible;
        bool _marketingConsent;
        bool _technicalBulletinsConsent;
        /// <summary>
        /// Null means not yet judged. ValidateAndSetFocus turns null into false but leaves any
        /// existing value, and only true counts as valid.
        /// </summary>
        bool? _isUserNameValid;
        bool? _isUserEmailValid;

        private DelegateCommand _signInWithAppleCommand;
        private DelegateCommand _signInWithGoogleCommand;
        private DelegateCommand _userNameCompletedCommand;
        private DelegateCommand _userEmailCompletedCommand;

        public UserRegistrationPageViewModel(INavigationService navigationService, LoggerService loggerService, ITaskManager taskManager, ISignInService signInService)
        {
            _navigationService = navigationService;
            _loggerService = loggerService;
            _taskManager = taskManager;
            _signInService = signInService;
            _isInitializing = true;
            _userName = "";
            _userEmail = "";
            // Both consents start opted in.
            _marketingConsent = true;
            _technicalBulletinsConsent = true;
            // The lock is created here so SaveCommandTapLock is non-null before the first save.
            _saveCommandTapLock = new TapLock();
        }

        public bool IsInitializing
        {
            get => _isInitializing;
            set => SetProperty(ref _isInitializing, value);
        }

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public string UserEmail
        {
            get => _userEmail;
            set => SetProperty(ref _userEmail, value);
        }

        public bool UserNameSetFocus
        {
            get => _userNameSetFocus;
            set => SetProperty(ref _userNameSetFocus, value);
        }

        public bool UserEmailSetFocus
        {
            get => _userEmailSetFocus;
            set => SetProperty(ref _userEmailSetFocus, value);
        }

        public bool IsSingleSignOnVisible
        {
            get => _isSingleSignOnVisible;
            set => SetProperty(ref _isSingleSignOnVisible, value);
        }

        public bool MarketingConsent
        {
            get => _marketingConsent;
            set => SetProperty(ref _marketingConsent, value);
        }

        public bool TechnicalBulletinsConsent
        {
            get => _technicalBulletinsConsent;
            set => SetProperty(ref _technicalBulletinsConsent, value);
        }

        public bool? IsUserNameValid
        {
            get => _isUserNameValid;
            set => SetProperty(ref _isUserNameValid, value);
        }

        public bool? IsUserEmailValid
        {
            get => _isUserEmailValid;
            set => SetProperty(ref _isUserEmailValid, value);
        }

        /// <summary>
        /// Each command is created on first access and then reused from its backing field.
        /// </summary>
        public DelegateCommand SignInWithAppleCommand =>
            _signInWithAppleCommand ??= new DelegateCommand(SignInWithAppleCommandHandler);

        public DelegateCommand SignInWithGoogleCommand =>
            _signInWithGoogleCommand ??= new DelegateCommand(SignInWithGoogleCommandHandler);

        public DelegateCommand UserNameCompletedCommand =>
            _userNameCompletedCommand ??= new DelegateCommand(UserNameCompletedCommandHandler);

        public DelegateCommand UserEmailCompletedCommand =>
            _userEmailCompletedCommand ??= new DelegateCommand(UserEmailCompletedCommandHandler);

        /// <summary>
        /// Runs on the main thread. It hides single sign-on on Huawei Android devices, then clears
        /// IsInitializing so the page leaves its initializing state.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            _taskManager.InvokeOnMainThread(() =>
            {
                IsSingleSignOnVisible = !PlatformHardware.IsHuaweiAndroid();
                IsInitializing = false;
            });
        }

        private async Task SaveCommandHandler()
        {
            // Validation trims both fields first, so the values placed in the model below are
            // already trimmed.
            if (!ValidateAndSetFocus())
                return;

            var saveButtonParameters = new NavigationParameters()
            {
                {
                    "NumberVerificationPageNavigationModel", new NumberVerificationPageNavigationModel
                    {
                        UserName = UserName,
                        UserEmail = UserEmail,
                        MarketingConsent = MarketingConsent,
                        TechnicalBulletinsConsent = TechnicalBulletinsConsent
                    }
                }
            };

            // Navigation is marshalled to the main thread because this handler runs inside the
            // dispatched tap-lock callback.
            await _taskManager.InvokeOnMainThreadAsync(async () =>
            {
                await _navigationService.NavigateAsync("NumberVerificationPage", saveButtonParameters);
            });
        }

        /// <summary>
        /// The handler is async void, so nothing awaits it. Any exception is caught and logged here
        /// rather than escaping. A null account leaves both fields unchanged.
        /// </summary>
        private async void SignInWithAppleCommandHandler()
        {
            try
            {
                var appleAccount = await _signInService.AppleSignInAsync();
                if (appleAccount != null)
                {
                    UserEmail = appleAccount.Email;
                    UserName = appleAccount.Name;
                }
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex.Message, ex);
            }
        }

        private async void SignInWithGoogleCommandHandler()
        {
            try
            {
                var googleUser = await _signInService.GoogleLegacySignInAsync();
                // Only a status of exactly "Completed" copies data. If Data is null, both fields
                // become null, and ValidateAndSetFocus later turns them into empty strings.
                if (googleUser.Status == "Completed")
                {
                    UserEmail = googleUser?.Data?.Email;
                    UserName = googleUser?.Data?.Name;
                }
            }
            catch (Exception ex)
            {
                _loggerService.LogException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Completing the name entry only validates and moves focus. It never saves.
        /// </summary>
        private void UserNameCompletedCommandHandler()
        {
            ValidateAndSetFocus();
        }

        private void UserEmailCompletedCommandHandler()
        {
            // Completing the email entry saves when both fields are valid, using the same locked
            // path as SaveCommand.
            if (ValidateAndSetFocus())
                SaveCommandHandlerTapLock();
        }

        /// <summary>
        /// Trims both fields, with null becoming "", then checks the name before the email. The
        /// first field that is not valid gets focus and the method returns false. For example, if
        /// the name flag is true and the email flag is null, the email flag becomes false, focus
        /// moves to the email and the method returns false. The flags are not recomputed from the
        /// trimmed text here.
        /// </summary>
        private bool ValidateAndSetFocus()
        {
            UserName = UserName?.Trim() ?? "";
            UserEmail = UserEmail?.Trim() ?? "";
            if (IsUserNameValid != true)
            {
                // The focus change is queued to the main thread, but the result is returned right
                // away without waiting for it.
                _taskManager.InvokeOnMainThread(() =>
                {
                    // Clearing both flags before setting one to true means a focus flag that is
                    // already true still changes value. SetProperty raises a change notification
                    // only when the value differs.
                    ClearAllFocus();
                    IsUserNameValid ??= false; ;
                    UserNameSetFocus = true;
                });
                return false;
            }
            else if (IsUserEmailValid != true)
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    ClearAllFocus();
                    IsUserEmailValid ??= false;
                    UserEmailSetFocus = true;
                });
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Resets both focus flags to false so the next focus request is seen as a change.
        /// </summary>
        private void ClearAllFocus()
        {
            UserNameSetFocus = false;
            UserEmailSetFocus = false;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {            
            // On Android the name field is asked for focus on arrival. On other platforms the
            // focus flag is explicitly cleared.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                UserNameSetFocus = true;
            }
            else
            {
                UserNameSetFocus = false;
            }
        }

        #region Taps Locks
        /// <summary>
        /// This flag is set synchronously, before the save is dispatched. A second tap in the gap
        /// before the dispatched work starts is therefore dropped, and it is cleared again in the
        /// finally block.
        /// </summary>
        bool _isPageTapLocked = false;

        TapLock _saveCommandTapLock;

        private DelegateCommand _saveCommand;

        public TapLock SaveCommandTapLock
        {
            get => _saveCommandTapLock;
            set => SetProperty(ref _saveCommandTapLock, value);
        }

        public DelegateCommand SaveCommand =>
            _saveCommand ??= new DelegateCommand(SaveCommandHandlerTapLock);

        private void SaveCommandHandlerTapLock()
        {
            // A tap that arrives while a save is pending or running does nothing.
            if (_isPageTapLocked)
                return;

            _isPageTapLocked = true;

            // The save is queued on the application dispatcher and runs inside
            // SaveCommandTapLock.RunAsync. The finally block releases the page flag even if
            // validation fails, navigation throws or the save ends early.
            Application.Current.Dispatcher.Dispatch(async () =>
            {
                try
                {
                    await SaveCommandTapLock.RunAsync(async () =>
                    {
                        await SaveCommandHandler();
                    });
                }
                finally
                {
                    // Release the lock
                    _isPageTapLocked = false;
                }
            });
        }
        #endregion
    }
}
