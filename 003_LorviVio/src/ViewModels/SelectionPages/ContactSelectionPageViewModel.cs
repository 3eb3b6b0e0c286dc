/*
 * Loads the device phonebook in the background, reduces each contact to its first non-empty number
 * in international form (using the registered user's country code), and pre-marks the contacts
 * whose number appears in the selection passed in by the caller. Tapping a contact toggles its
 * selection, and search narrows a separate collection that holds the same model objects as
 * AllContacts. On leaving the page, OnNavigatedFrom compares the final selection with the incoming
 * one and hands back only the additions and removals. The incoming selection must be read before
 * the phonebook is processed, because each contact's IsSelected is computed from it.
 */
namespace LorviVio.ViewModels.SelectionPages;

using BoilerplateGenerator;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

internal partial class ContactSelectionPageViewModel : BindableBase, IInitialize, INavigationAware
{
    #region Services

    private readonly ITaskManager _taskManager;
    private readonly INavigationService _navigationService;
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly IPhoneNumberService _phoneNumberService;

    #endregion Services

    #region Fields

    [PrismProperty] private bool _isInitializing;
    [PrismProperty] private string _searchText;
    [PrismProperty] private ObservableCollection<ContactDetailsModel> _allContacts;
    [PrismProperty] private ObservableCollection<ContactDetailsModel> _filteredContacts;
    /// <summary>
    /// Baseline selection from the caller that OnNavigatedFrom diffs against; it stays empty when
    /// no navigation model is supplied.
    /// </summary>
    private List<ContactDetailsModel> _initialContacts;

    #endregion Fields

    #region Constructors

    public ContactSelectionPageViewModel(ITaskManager taskManager, INavigationService navigationService, IUserRegistrationService userRegistrationService, IPhoneNumberService phoneNumberService)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _userRegistrationService = userRegistrationService;
        _phoneNumberService = phoneNumberService;

        IsInitializing = true;
        SearchText = string.Empty;
        AllContacts = new ObservableCollection<ContactDetailsModel>();
        FilteredContacts = new ObservableCollection<ContactDetailsModel>();
        _initialContacts = new List<ContactDetailsModel>();
        _doneCommandTapLock = new TapLock();
    }

    #endregion Constructors

    #region Initializing Events

    public void Initialize(INavigationParameters parameters)
    {
        // The user lookup and phonebook read run off the UI thread; the bound collections are
        // replaced only inside InvokeOnMainThread.
        Task.Run(async () =>
        {
            if (parameters.ContainsKey("ContactSelectionPageNavigationModel"))
            {
                ContactSelectionPageNavigationModel navigationModel = parameters.GetValue<ContactSelectionPageNavigationModel>("ContactSelectionPageNavigationModel");

                _initialContacts = navigationModel.SelectedContacts;
            }

            RegisteredUserModel user = await _userRegistrationService.GetUserAsync();

            // Relies on _initialContacts having been assigned above, since IsSelected is derived
            // from it.
            List<ContactDetailsModel> phonebookContacts = await GetUserContactsAsync(_initialContacts, user.CountryCode);

            _taskManager.InvokeOnMainThread(() =>
            {
                // Two collections are built over the same model instances, so a toggle made
                // through the filtered view is also seen in AllContacts.
                AllContacts = new ObservableCollection<ContactDetailsModel>(phonebookContacts);
                FilteredContacts = new ObservableCollection<ContactDetailsModel>(phonebookContacts);
                IsInitializing = false;
            });
        });
    }

    #endregion Initializing Events

    #region Pages Commands

    #region Done Command

    [PrismTapLockCommand]
    private async void DoneCommandHandler()
    {
        await _navigationService.GoBackAsync();
    }

    #endregion Done Command

    #region Contact Tapped Command

    [PrismCommand]
    private void ContactTappedCommandHandler(ContactDetailsModel contact)
    {
        // The toggle changes the tapped instance itself; the lookup below copies the new state
        // onto whichever AllContacts item Equals reports as a match.
        contact.IsSelected = !contact.IsSelected;

        ContactDetailsModel existingContact = AllContacts.FirstOrDefault(c => c.Equals(contact));
        if (existingContact is not null)
        {
            existingContact.IsSelected = contact.IsSelected;
        }
    }

    #endregion Contact Tapped Command

    #region Search Text Changed Command

    [PrismCommand]
    private void SearchTextChangedCommandHandler()
    {
        // An empty search restores every contact; otherwise the match is a case-insensitive
        // substring of DisplayName, e.g. "an" matches both "Anna" and "Brian".
        if (string.IsNullOrEmpty(_searchText))
        {
            FilteredContacts = new ObservableCollection<ContactDetailsModel>(_allContacts);
        }
        else
        {
            FilteredContacts = new ObservableCollection<ContactDetailsModel>(_allContacts.Where(x => x.DisplayName.ToLower().Contains(_searchText.ToLower())));
        }
    }

    #endregion Search Text Changed Command

    #endregion Pages Commands

    #region Methods

    /// <summary>
    /// Uses only the first phone entry with a non-empty number, strips spaces and trims it, and
    /// converts it only when something remains. Contacts left without a number are dropped, and
    /// DistinctBy keeps the first contact for each number, so two phonebook entries sharing a
    /// number appear once.
    /// </summary>
    private async Task<List<ContactDetailsModel>> GetUserContactsAsync(List<ContactDetailsModel> selectedContacts, CountryCode countryCode) => (await Contacts.Default.GetAllAsync())
            .Select(contact =>
            {
                string number = contact.Phones.FirstOrDefault(x => !string.IsNullOrEmpty(x.PhoneNumber))?.PhoneNumber.Replace(" ", string.Empty) ?? string.Empty;

                number = _phoneNumberService.TrimPhoneNumber(number);

                if (!string.IsNullOrEmpty(number))
                {
                    number = _phoneNumberService.ToInternationalNumber(number, countryCode);
                }

                return new ContactDetailsModel
                {
                    DisplayName = contact.DisplayName ?? string.Empty,
                    Number = number,
                    IsSelected = selectedContacts.Any(x => x.Number == number)
                };
            })
            .Where(c => !string.IsNullOrEmpty(c.Number))
            .DistinctBy(p => p.Number)
            .ToList();

    #endregion Methods

    #region Observers

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
        // The diff is by Number: with initial {A, B} and final selection {B, C}, contactsToAdd is
        // {C} and contactsToRemove is {A}.
        List<ContactDetailsModel> selectedContacts = AllContacts
            .Where(x => x.IsSelected)
            .ToList();

        List<ContactDetailsModel> contactsToAdd = selectedContacts
            .Where(x => _initialContacts.All(y => y.Number != x.Number))
            .ToList();

        // An initial contact with no number in the loaded phonebook is never reported as removed,
        // because the user could not have deselected it here.
        List<ContactDetailsModel> contactsToRemove = _initialContacts
            .Where(x =>
            selectedContacts.All(y => y.Number != x.Number)
                                        &&
                                        AllContacts.Any(z => z.Number == x.Number))
            .ToList();

        // Parameters added here travel with the navigation, so the page being returned to can read
        // the changes.
        parameters.Add("ContactSelectionPageReturnNavigationModel", new ContactSelectionPageReturnNavigationModel
        {
            ContactsToAdd = contactsToAdd,
            ContactsToRemove = contactsToRemove
        });
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    {
    }

    #endregion Observers
}
