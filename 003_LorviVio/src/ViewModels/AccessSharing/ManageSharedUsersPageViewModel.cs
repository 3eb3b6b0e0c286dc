/*
 * Backs the page where the owner of a device edits the list of people it is shared with.
 * Initialize loads the selected device, the current list, trigger limits and the share id from
 * navigation parameters, then publishes them on the main thread. Users can be added from the
 * phonebook or typed in by hand. Both paths run through UpdateContactsAsync, which drops
 * duplicates, the owner's own number and people who already share this device, and caps the list
 * at the maximum. The edited list goes back to the previous page when navigating away, and results
 * from the contact and country pickers come back through OnNavigatedTo.
 */
using BoilerplateGenerator;
using LorviVio.Enums;
using LorviVio.Enums.AccessSharing;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using Prism.Mvvm;
using Prism.Navigation;
using LorviVio.Services;
using LorviVio.Database;
using LorviVio.Interfaces;
using System.Collections.ObjectModel;
using Microsoft.Maui.ApplicationModel;

namespace LorviVio.ViewModels.AccessSharing;

internal partial class ManageSharedUsersPageViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware
{
    private readonly ITaskManager _taskManager;
    private readonly INavigationService _navigationService;
    private readonly IAlertService _alertService;
    private readonly IPermissionService _permissionService;
    private readonly ICustomToastService _toastService;
    private readonly IDatabaseService _databaseService;
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly IPhoneNumberService _phoneNumberService;
    private readonly IAccessSharingService _accessSharingService;

    [PrismProperty]
    private bool _isInitializing;

    [PrismProperty]
    private ObservableCollection<SharedAccessUserModel> _sharedAccessUsers;

    [PrismProperty]
    private bool _isAddManualUserPopupOpen;
    
    [PrismProperty]
    private string _manualUserName;

    [PrismProperty]
    private string _manualUserPhoneNumber;

    [PrismProperty]
    private string _countryCodeAbbreviation;

    [PrismProperty]
    private string _countryCodeNumeric;

    [PrismProperty]
    private CountryModel _selectedCountry;

    [PrismProperty]
    private bool _manualUserNumberIsValid;

    [PrismProperty]
    private bool _manualUserNameIsValid;

    [PrismProperty]
    private AccessTypeEnum _accessType;

    [PrismProperty]
    private int _maximumTriggerCount;

    /// <summary>
    /// Upper bound on the list size, checked in UpdateContactsAsync against the count after
    /// removals plus the new contacts.
    /// </summary>
    private const int _maximumNumberOfUsers = 1500;

    /// <summary>
    /// Device whose shares are being edited; UpdateContactsAsync returns the list unchanged while
    /// this or _registeredUser is null.
    /// </summary>
    private OperatorModel _selectedDevice;

    private RegisteredUserModel _registeredUser;

    private List<CountryModel> _availableCountries;

    private int _selectedTriggerCounts;

    /// <summary>
    /// Identifies the share on the server when RefreshTriggerCountCommandHandler resets a user's
    /// trigger count.
    /// </summary>
    private Guid _sharedAccessGuid;

    private AccessTypeEnum _selectedAccessType;

    public ManageSharedUsersPageViewModel(ITaskManager taskManager,
        INavigationService navigationService,
        IAlertService alertService,
        IPermissionService permissionService,
        ICustomToastService toastService,
        IDatabaseService databaseService,
        IUserRegistrationService userRegistrationService,
        IPhoneNumberService phoneNumberService,
        IAccessSharingService accessSharingService)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _alertService = alertService;
        _permissionService = permissionService;
        _toastService = toastService;
        _databaseService = databaseService;
        _userRegistrationService = userRegistrationService;
        _phoneNumberService = phoneNumberService;
        _accessSharingService = accessSharingService;

        _isInitializing = true;
        _sharedAccessUsers = new ObservableCollection<SharedAccessUserModel>();
        _manualUserName = "";
        _manualUserPhoneNumber = "";
        // These defaults last only until Initialize runs; it overwrites them with the registered
        // user's country, or with null when no country matches.
        _countryCodeAbbreviation = "ZA";
        _countryCodeNumeric = "+27";
        // Each tap-locked command handler below gets its own lock here, one per handler.
        _selectFromPhonebookCommandTapLock = new TapLock();
        _openAddManualUserPopupCommandTapLock = new TapLock();
        _addManualUserCommandTapLock = new TapLock();
        _changeCountryCodeCommandTapLock = new TapLock();
        _doneCommandTapLock = new TapLock();
        _deleteContactCommandTapLock = new TapLock();
        _refreshTriggerCountCommandTapLock = new TapLock();
    }

    public void Initialize(INavigationParameters parameters)
    {
        // The lookups run on a background task; all bound properties are then set inside
        // InvokeOnMainThread so the UI only sees them from the main thread.
        Task.Run(async () =>
        {
            List<SharedAccessUserModel> users = new List<SharedAccessUserModel>();
            if (parameters.ContainsKey("ManageSharedUsersPageNavigationModel"))
            {
                ManageSharedUsersPageNavigationModel selectionModel = parameters.GetValue<ManageSharedUsersPageNavigationModel>("ManageSharedUsersPageNavigationModel");
                _selectedDevice = selectionModel.SelectedOperator;
                // A missing list in the navigation model becomes an empty list, so the page always
                // binds a non-null collection.
                users = selectionModel.SharedAccessUsers ?? new List<SharedAccessUserModel>();
                _selectedTriggerCounts = selectionModel.SelectedTriggerCounts;
                _sharedAccessGuid = selectionModel.SharedAccessGuid;
                _selectedAccessType = selectionModel.SelectedAccessType;
            }
            RegisteredUserModel registeredUser = await _userRegistrationService.GetUserAsync();
            _registeredUser = registeredUser;
            _availableCountries = _phoneNumberService.GetCountryModels();
            // The default country for manual entry is the one whose code matches the registered
            // user's country code; FirstOrDefault yields null when none matches.
            CountryModel selectedCountry = _availableCountries.FirstOrDefault(x => x.CountryCode == _registeredUser.CountryCode);
            _taskManager.InvokeOnMainThread(() =>
            {
                SelectedCountry = selectedCountry;
                CountryCodeAbbreviation = selectedCountry?.CountryCode.ToString();
                CountryCodeNumeric = selectedCountry?.PhoneCode;
                SharedAccessUsers = new ObservableCollection<SharedAccessUserModel>(users);
                AccessType = _selectedAccessType;
                MaximumTriggerCount = _selectedTriggerCounts;
                // Cleared last, after every other property has been assigned, so the page leaves
                // its loading state only once the data is in place.
                IsInitializing = false;
            });
        });
    }

    [PrismTapLockCommand]
    private async void SelectFromPhonebookCommandHandler()
    {
        // Check for the permission
        var status = await Permissions.CheckStatusAsync<Permissions.ContactsRead>();
        // Asks for contacts permission only if it is not already granted; a second refusal shows
        // an alert, opens the app's settings and aborts the navigation.
        if (status != PermissionStatus.Granted)
        {
            if (await Permissions.RequestAsync<Permissions.ContactsRead>() != PermissionStatus.Granted)
            {
                await _alertService.DisplayAlert(LanguageResource.ContactsPermissionRequiredPopupTitle, LanguageResource.ContactsPermissionRequiredPopupBody, LanguageResource.Ok);
                _permissionService.ShowAppDetailSettings();
                return;
            }
        }

        // Users already on the list are passed as preselected contacts, keyed by phone number, so
        // the picker opens with them ticked; its result arrives in OnNavigatedTo.
        List<ContactDetailsModel> selectedContacts = _sharedAccessUsers.Select(user => new ContactDetailsModel
        {
            DisplayName = user.Name,
            IsSelected = true,
            Number = user.User.Number
        }).ToList();
        ContactSelectionPageNavigationModel navigationModel = new ContactSelectionPageNavigationModel
        {
            SelectedContacts = selectedContacts
        };
        NavigationParameters navigationParameters = new NavigationParameters
        {
            { "ContactSelectionPageNavigationModel", navigationModel }
        };
        await _navigationService.NavigateAsync("ContactSelectionPage", navigationParameters);
    }

    [PrismTapLockCommand]
    private void OpenAddManualUserPopupCommandHandler()
    {
        // Fields are cleared and both validity flags reset to true each time the popup opens,
        // because AddManualUserCommandHandler refuses to run while either flag is false.
        ManualUserPhoneNumber = "";
        ManualUserName = "";
        ManualUserNameIsValid = true;
        ManualUserNumberIsValid = true;
        IsAddManualUserPopupOpen = true;
    }

    [PrismTapLockCommand]
    private async Task AddManualUserCommandHandler()
    {
        // Once a flag is false this handler does nothing until the flag is set true again, for
        // example by reopening the popup.
        if (_registeredUser == null || !ManualUserNumberIsValid || !ManualUserNameIsValid)
            return;

        if (string.IsNullOrEmpty(ManualUserName))
        {
            ManualUserNameIsValid = false;
            return;
        }

        if (string.IsNullOrEmpty(ManualUserPhoneNumber))
        {
            ManualUserNumberIsValid = false;
            return;
        }

        await Task.Run(async () =>
        {
            // The typed number is joined with the selected numeric country code so it can be
            // compared with stored numbers; the popup stays open if it matches the owner's own
            // number.
            string number = _phoneNumberService.ToInternationalNumber(ManualUserPhoneNumber, CountryCodeNumeric);

            if (number == _registeredUser.Number)
            {
                _toastService.Long(LanguageResource.AccessShareCannotShareWithSelf);
                return;
            }

            ContactDetailsModel contact = new ContactDetailsModel
            {
                Number = number,
                DisplayName = ManualUserName,
                IsSelected = true
            };

            // A copy of the bound collection is passed because UpdateContactsAsync changes the
            // list it receives in place.
            List<SharedAccessUserModel> updatedUsers = await UpdateContactsAsync(_sharedAccessUsers.ToList(), new List<ContactDetailsModel> { contact }, new List<ContactDetailsModel>());
            _taskManager.InvokeOnMainThread(() =>
            {
                SharedAccessUsers = new ObservableCollection<SharedAccessUserModel>(updatedUsers);
                // The popup closes even if UpdateContactsAsync dropped the contact as a duplicate
                // or already-shared user; the toast it shows is the only feedback.
                IsAddManualUserPopupOpen = false;
            });
        });
    }
    
    [PrismTapLockCommand]
    private async Task ChangeCountryCodeCommandHandler()
    {
        // Each country becomes a selection item whose Id is the integer value of its CountryCode
        // enum; OnNavigatedTo casts that Id back to find the chosen country.
        List<SelectionItemModel> countryCodeSelectableItems = _availableCountries.Select(country => new SelectionItemModel
        {
            Id = (int)country.CountryCode,
            Selected = country.CountryCode == SelectedCountry?.CountryCode,
            Name = country.CountryName,
            Description = string.Empty
        }).ToList();

        NavigationParameters navigationParameters = new NavigationParameters
        {
            {
                "ItemSelectionPageNavigationModel",
                new ItemSelectionPageNavigationModel
                {
                    Title = LanguageResource.CountrySelectionTitle,
                    SelectableItems = countryCodeSelectableItems,
                    SelectedItem = SelectedCountry == null ? null : new SelectionItemModel
                    {
                        Id = (int)SelectedCountry.CountryCode,
                        Selected = false,
                        Name = SelectedCountry.CountryName,
                        Description = string.Empty
                    }
                }
            }
        };
        // The choice comes back through OnNavigatedTo under
        // ItemSelectionPageReturnNavigationModel, which also reopens the manual-entry popup.
        await _navigationService.NavigateAsync("ItemSelectionPage", navigationParameters);
    }

    [PrismTapLockCommand]
    private async void DoneCommandHandler()
    {
        // Going back triggers OnNavigatedFrom, which hands the current list to the previous page.
        await _navigationService.GoBackAsync();
    }

    [PrismTapLockCommand]
    private async void DeleteContactCommandHandler(SharedAccessUserModel user)
    {
        bool accepted = await _alertService.DisplayAlert(LanguageResource.AccessSharingTitle, LanguageResource.AccessShareRemoveUser, LanguageResource.Ok, LanguageResource.Cancel);
        if (!accepted)
            return;

        // The user is removed straight from the bound collection after confirmation; nothing is
        // sent to the server here.
        SharedAccessUsers.Remove(user);
    }

    [PrismTapLockCommand]
    private async Task RefreshTriggerCountCommandHandler(SharedAccessUserModel user)
    {
        // When the service reports failure the local count is left as it was.
        if (!await _accessSharingService.RefreshTriggerCount(_sharedAccessGuid, user.User.Number))
        {
            return;
        }

        // The count is reset on the server; the list is rebuilt so the row shows it.
        user.CurrentTriggerCount = 0;
        SharedAccessUsers = new ObservableCollection<SharedAccessUserModel>(SharedAccessUsers);
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
        // The whole current list, including additions and deletions made on this page, is returned
        // as a fresh List under this key.
        parameters.Add("ManageSharedUsersPageReturnNavigationModel", new ManageSharedUsersPageReturnNavigationModel
        {
            SharedAccessUsers = SharedAccessUsers.ToList()
        });
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    {
        if (parameters.ContainsKey("ContactSelectionPageReturnNavigationModel"))
        {
            ContactSelectionPageReturnNavigationModel navigationModel = parameters.GetValue<ContactSelectionPageReturnNavigationModel>("ContactSelectionPageReturnNavigationModel");
            // Merging may hit the database and show alerts, so it runs on a background task and
            // only the final collection swap is marshalled to the main thread.
            Task.Run(async () =>
            {
                List<SharedAccessUserModel> updatedUsers = await UpdateContactsAsync(_sharedAccessUsers.ToList(), navigationModel.ContactsToAdd, navigationModel.ContactsToRemove);
                _taskManager.InvokeOnMainThread(() =>
                {
                    SharedAccessUsers = new ObservableCollection<SharedAccessUserModel>(updatedUsers);
                });
            });
        }

        if (parameters.ContainsKey("ItemSelectionPageReturnNavigationModel"))
        {
            ItemSelectionPageReturnNavigationModel navigationModel = parameters.GetValue<ItemSelectionPageReturnNavigationModel>("ItemSelectionPageReturnNavigationModel");
            // A null SelectedItem leaves the current country and the popup state unchanged.
            if (navigationModel.SelectedItem == null)
            {
                return;
            }

            // Maps the returned Id back through the integer value of CountryCode; an unknown Id
            // sets the country and both code strings to null.
            SelectedCountry = _availableCountries.FirstOrDefault(x => (int)x.CountryCode == navigationModel.SelectedItem.Id);
            CountryCodeAbbreviation = SelectedCountry?.CountryCode.ToString();
            CountryCodeNumeric = SelectedCountry?.PhoneCode;
            IsAddManualUserPopupOpen = true;
            return;
        }
    }
    
    private async Task<List<SharedAccessUserModel>> UpdateContactsAsync(List<SharedAccessUserModel> existingUsers, List<ContactDetailsModel> contactsToAdd, List<ContactDetailsModel> contactsToRemove)
    {
        // The callers pass a copy of the bound list, so returning it untouched here leaves the
        // page as it was.
        if (_registeredUser == null || _selectedDevice == null)
            return existingUsers;

        // updatedList is the same instance as existingUsers, so removals also change existingUsers
        // and the size check below counts the list after removals.
        List<SharedAccessUserModel> updatedList = existingUsers;
        updatedList.RemoveAll(sharedAccessUser => contactsToRemove.Any(x => x.Number == sharedAccessUser.User.Number));

        // contactsToAdd is changed in place: contacts whose number is already on the list are
        // dropped, so a contact reselected in the picker is not added twice.
        contactsToAdd.RemoveAll(contact => updatedList.Any(user => user.User.Number == contact.Number));
        
        // The owner's own number is filtered out with a toast, since a device cannot be shared
        // with its owner.
        ContactDetailsModel registeredContact = contactsToAdd.FirstOrDefault(contact => contact.Number == _registeredUser.Number);
        if (registeredContact != null)
        {
            _toastService.Long(LanguageResource.AccessShareCannotShareWithSelf);
            contactsToAdd.Remove(registeredContact);
        }

        // Reads every share this owner has stored, then keeps those for the selected device. GSM
        // devices match on UltraDeviceId against DeviceId, while other products match on
        // SmartSerialNumber against SerialNumber.
        List<SharedAccessModel> currentShares = (await _databaseService.GetSharedAccessesByOwnerNumberAsync(_registeredUser.Number)).Where(access =>
        {
            return _selectedDevice.ProductType == ProductsEnum.GSM ? access.UltraDeviceId == _selectedDevice.DeviceId : access.SmartSerialNumber == _selectedDevice.SerialNumber;
        }).ToList();
        
        // Collects users in those shares whose number is being added and whose Removed flag is not
        // true (false or null both count as active); such contacts are dropped with a single
        // toast.
        List<SharedAccessUserModel> existingUsersToRemove = currentShares.SelectMany(access => access.Users.Where(user => contactsToAdd.Any(contact => contact.Number == user.User.Number) && user.Removed != true)).ToList();
        if (existingUsersToRemove.Any())
        {
            _toastService.Long(LanguageResource.AccessShareDeviceAlreadySharedWithUser);
            contactsToAdd.RemoveAll(contact => existingUsersToRemove.Any(user => user.User.Number == contact.Number));
        }
        
        // Example: 1499 users, one removed by the picker and three new contacts gives 1498 + 3 =
        // 1501 > 1500, so the alert shows and the list is returned with the removal applied but no
        // additions.
        if (existingUsers.Count + contactsToAdd.Count > _maximumNumberOfUsers)
        {
            await _alertService.DisplayAlert(LanguageResource.AccessSharingTitle, LanguageResource.AccessSharingMaximumUsers, LanguageResource.Ok);
            return existingUsers;
        }

        // All users added in one call share the same creation and modification timestamp in UTC.
        DateTime universalDate = DateTime.Now.ToUniversalTime();
        // New users start not accepted with a trigger count of 0 and English as their language;
        // their country code is estimated from the number against the loaded country list.
        IEnumerable<SharedAccessUserModel> additionalUsers = contactsToAdd.Select(contact => new SharedAccessUserModel
        {
            User = new UserModel
            {
                Number = contact.Number,
                LastModifiedDateUtc = universalDate,
                CreatedDateUtc = universalDate,
                CountryCode = _phoneNumberService.EstimateCountryCodeFromPhoneNumber(contact.Number, _availableCountries),
                OneSignalPlayerId = "Unavailable",
                PreferredLanguage = LanguageTranslationEnum.English
            },
            Name = contact.DisplayName,
            Accepted = false,
            CurrentTriggerCount = 0
        });
        updatedList.AddRange(additionalUsers);
        return updatedList;
    }
}
