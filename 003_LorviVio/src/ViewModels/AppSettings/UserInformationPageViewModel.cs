/*
 * Shows the registered user's details and lets the user edit the name, email and consents, start a
 * phone number change, or deregister. Initialize loads the user in the background. It keeps that
 * user as the baseline in _initialUserValues and copies it into the bound properties through
 * SetUserModel. Cancel restores the bound values from the baseline. Save validates, writes the
 * edited fields, and reloads the baseline. The phone change path needs edit mode, a confirmation
 * and internet access, and then hands the current values to the verification page. Deregistration
 * walks through several confirmations before it deletes the user and restarts at the data
 * declaration page.
 */
using BoilerplateGenerator;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LorviVio.ViewModels.AppSettings
{
    internal partial class UserInformationPageViewModel : BindableBase, IInitialize
    {
        private readonly IUserRegistrationService _userRegistrationService;
        private readonly IAlertService _alertService;
        private readonly ITaskManager _taskManager;
        private readonly IDatabaseService _databaseService;
        private readonly IGsmService _gsmService;
        private readonly INavigationService _navigationService;
        private readonly IEventAggregator _eventAggregator;

        #region PrismPropertyAttribute
        [PrismProperty]
        private bool _isInitializing;

        [PrismProperty]
        private string _userName;

        [PrismProperty]
        private string _userEmail;

        [PrismProperty]
        private string _userNumber;

        [PrismProperty]
        private bool _marketingConsent;

        [PrismProperty]
        private bool _technicalBulletinConsent;

        [PrismProperty]
        private bool _isEditing;

        [PrismProperty]
        private string _countryCodeAbbreviation;

        [PrismProperty]
        private string _countryCodeNumeric;

        [PrismProperty]
        private bool _isSingleSignOnVisible;

        [PrismProperty]
        private List<OperatorModel> _userDevices;

        /// <summary>
        /// Null means not yet judged. ValidateAndSetFocus treats null as invalid and turns it into
        /// false, but it keeps any value that is already set.
        /// </summary>
        [PrismProperty]
        private bool? _isUserNameValid;

        [PrismProperty]
        private bool? _isUserEmailValid;

        /// <summary>
        /// The two focus flags are cleared together by ClearAllFocus before one is raised, so at
        /// most one field is asked to take focus.
        /// </summary>
        [PrismProperty]
        private bool _userNameSetFocus;

        [PrismProperty]
        private bool _userEmailSetFocus;
        #endregion

        /// <summary>
        /// This holds the last loaded or saved user. Cancel restores from it, and Save takes the
        /// phone number and country code from it rather than from the bound properties.
        /// </summary>
        private RegisteredUserModel _initialUserValues;
        /// <summary>
        /// Stays ZA until SetUserModel copies the loaded user's country code. That value is passed
        /// on when the phone number change starts.
        /// </summary>
        private CountryCode _countryCode;

        private bool _isPageTapLocked;
        private TapLock _editUserCommandTapLock;
        private DelegateCommand _editUserCommand;
        private TapLock _cancelEditCommandTapLock;
        private DelegateCommand _cancelEditCommand;
        private TapLock _changePhoneNumberTappedTapLock;
        private DelegateCommand _changePhoneNumberTapped;
        private TapLock _deregisterUserCommandTapLock;
        private DelegateCommand _deregisterUserCommand;
        private TapLock _saveCommandTapLock;
        private DelegateCommand _saveCommand;

        public UserInformationPageViewModel(IUserRegistrationService userRegistrationService, 
            IAlertService alertService,
            ITaskManager taskManager,
            IDatabaseService databaseService,
            IGsmService gsmService,
            INavigationService navigationService,
            IEventAggregator eventAggregator)
        {
            _userRegistrationService = userRegistrationService;
            _alertService = alertService;
            _taskManager = taskManager;
            _databaseService = databaseService;
            _gsmService = gsmService;
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;

            // The strings start empty rather than null, so bindings and the Trim calls in
            // ValidateAndSetFocus have a value before the user loads.
            _isInitializing = true;
            _userName = "";
            _userEmail = "";
            _userNumber = "";
            _countryCodeAbbreviation = "";
            _countryCodeNumeric = "";
            _userDevices = new List<OperatorModel>();
            _initialUserValues = new RegisteredUserModel();
            _countryCode = CountryCode.ZA;

            _editUserCommandTapLock = new TapLock();
            _cancelEditCommandTapLock = new TapLock();
            _changePhoneNumberTappedTapLock = new TapLock();
            _deregisterUserCommandTapLock = new TapLock();
            _saveCommandTapLock = new TapLock();
        }

        public void Initialize(INavigationParameters parameters)
        {
            _ = Task.Run(async () =>
            {
                // Single sign-on is hidden on Huawei Android devices and shown on all others.
                IsSingleSignOnVisible = !PlatformHardware.IsHuaweiAndroid();
                var user = await _userRegistrationService.GetUserAsync();
                // With no stored user, reregistration is forced and IsInitializing stays true.
                if (user is null)
                {
                    _userRegistrationService.ForceReregistration();
                    return;
                }
                // The baseline and the bound properties are set together on the main thread, and
                // only after that does the page leave its initializing state.
                _taskManager.InvokeOnMainThread(() =>
                {
                    _initialUserValues = user;
                    SetUserModel(user);
                    IsInitializing = false;
                });
            });
        }

        #region TapLock Commands
        [PrismTapLockCommand]
        private void EditUserCommandHandler()
        {
            IsEditing = true;
        }

        [PrismTapLockCommand]
        private void CancelEditCommandHandler()
        {
            // Any unsaved edits are overwritten with the baseline values before edit mode ends.
            _taskManager.InvokeOnMainThread(() =>
            {
                SetUserModel(_initialUserValues);
                IsEditing = false;
            });
        }

        [PrismTapLockCommand]
        private async Task ChangePhoneNumberTappedHandler()
        {
            // Tapping the number does nothing unless edit mode is on.
            if (!IsEditing )
            {
                return; 
            }

            var allOperators = await _databaseService.GetOperatorsAsync();
            // Only operators of the SMART device type are kept. Whether any remain decides which
            // popup text the user sees.
            UserDevices = allOperators.Where(x => x.DeviceType == GsmDeviceTypeEnum.GSM_DEVICE_TYPE_SMART).ToList();

            var popupBody = UserDevices.Count > 0 ? LanguageResource.UpdatePhoneNumberPopupBody : LanguageResource.UpdatePhoneNumberPopupBodyWithoutSmart;

            if (!await _alertService.DisplayAlert(LanguageResource.UpdatePhoneNumberPopupTitle, popupBody, LanguageResource.Yes, LanguageResource.Cancel))
            {
                return;
            }
            // Connectivity is checked only after the user confirms. Without internet access an
            // alert is shown and nothing further happens.
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != Microsoft.Maui.Networking.NetworkAccess.Internet)
            {
                await _alertService.DisplayAlert(LanguageResource.UpdatePhoneNumberPopupTitle, LanguageResource.InternetAccessRequired, LanguageResource.Ok);
                return;
            }

            // The current bound values, including unsaved edits, are passed on. UserNumber here is
            // the national part, because SetUserModel removed the country code and the code
            // travels separately in CountryCode.
            var parametersForNextPage = new NavigationParameters()
            {
                { nameof(NumberVerificationPageNavigationModel), new NumberVerificationPageNavigationModel
                {
                    UserNumber = UserNumber,
                    CountryCode = _countryCode,
                    MarketingConsent = MarketingConsent,
                    TechnicalBulletinsConsent = TechnicalBulletinConsent,
                    UserEmail = UserEmail,
                    UserName = UserName
                } },
            };

            await _navigationService.NavigateAsync(nameof(Views.RegistrationJourney.NumberVerificationPage), parametersForNextPage);
        }

        [PrismTapLockCommand]
        private async Task DeregisterUserCommandHandler()
        {
            // Each of the confirmations that follow can end the flow. Declining this first one
            // leaves everything untouched.
            if (!await _alertService.DisplayAlert(LanguageResource.UserInfoRemove, LanguageResource.UserInfoAskRemove, LanguageResource.Ok, LanguageResource.Cancel))
            {
                return;
            }
            // When ultra operators exist, the user chooses whether to delete them remotely.
            // Answering No still continues deregistration.
            if (await _databaseService.AnyUltraOperators())
            {
                var result = await _alertService.DisplayAlert(LanguageResource.UserInfoRemoveGsm, LanguageResource.UserInfoAskRemoveGsm, LanguageResource.Yes, LanguageResource.No);

                if (result)
                {
                    await _gsmService.DeleteAllFromGweb();
                }
            }

            _gsmService.StopIoStatusPoll();

            if (await _databaseService.AnyBackupAsync())
            {
                var result = await _alertService.DisplayAlert(LanguageResource.Backup, LanguageResource.BackupDeleteUserWarningPopupBody, LanguageResource.Ok, LanguageResource.Cancel);

                if (!result)
                {
                    return;
                }
            }

            // The page goes back into its initializing state before the root-changed event is
            // published and the user is deleted.
            IsInitializing = true;

            _eventAggregator.GetEvent<RootChangedEvent>().Publish();

            await _userRegistrationService.DeleteRegisteredUser();

            // The absolute URI replaces the whole navigation stack with the data declaration page.
            await _navigationService.NavigateAsync($"/{nameof(NavigationPage)}/{nameof(Views.RegistrationJourney.DataDeclarationPage)}");
        }

        [PrismTapLockCommand]
        private async Task SaveCommandHandler()
        {
            if (!ValidateAndSetFocus())
            {
                return;
            }

            // The stored number and country code come from the baseline, so Save never changes the
            // phone number. That change goes only through the number verification page.
            await _userRegistrationService.UpdateRegisteredUser(_initialUserValues.Number, _initialUserValues.CountryCode, UserName, UserEmail, MarketingConsent, TechnicalBulletinConsent);
            // The baseline is reloaded from storage here, so a later cancel restores the saved
            // values.
            _initialUserValues = await _userRegistrationService.GetUserAsync() ?? _initialUserValues;
            // Edit mode ends even when the reload returned null and the old baseline was kept.
            IsEditing = false;
        }
        #endregion TapLock Commands


        #region private methods

        /// <summary>
        /// Both fields are trimmed in place, so the bound text changes as well. The name is checked
        /// before the email, and only the first invalid field gets focus. False is returned at
        /// once, while the focus change runs later on the main thread.
        /// </summary>
        private bool ValidateAndSetFocus()
        {
            UserName = UserName.Trim();
            UserEmail = UserEmail.Trim();

            if (!IsUserNameValid.GetValueOrDefault())
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    ClearAllFocus();
                    IsUserNameValid ??= false;
                    UserNameSetFocus = true;
                });
                return false;
            }
            if (!IsUserEmailValid.GetValueOrDefault())
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    ClearAllFocus();
                    IsUserEmailValid ??= false;
                    UserEmailSetFocus = true;
                });
                return false;
            }
            return true;
        }

        private void ClearAllFocus()
        {
            UserNameSetFocus = false;
            UserEmailSetFocus = false;
        }

        /// <summary>
        /// The stored full number is split for display. RemoveCountryCode leaves the national part,
        /// and the abbreviation and numeric prefix are derived from the same country code.
        /// </summary>
        private void SetUserModel(RegisteredUserModel user)
        {
            UserName = user.Name;
            UserEmail = user.Email;
            UserNumber = PhoneNumberUtilities.RemoveCountryCode(user.Number, user.CountryCode);
            CountryCodeAbbreviation = PhoneNumberUtilities.GetCountryCodeAbbreviation(user.CountryCode);
            CountryCodeNumeric = PhoneNumberUtilities.GetCountryCodeNumeric(user.CountryCode);
            MarketingConsent = user.MarketingConsent;
            TechnicalBulletinConsent = user.TechnicalBulletinConsent;
            _countryCode = user.CountryCode;
        }
        #endregion private methods
    }
}
