/*
 * Keeps the registered user in the local database and in step with a remote API, and resets the
 * app's setup state. RegisterUser and UpdateRegisteredUser both save the user to the database,
 * send the same details plus device information through AddOrUpdateApiUserAsync, and then publish
 * UserRegisteredEvent. DeleteRegisteredUser and ForceReregistration both set the three setup flags
 * in Preferences to false. Only ForceReregistration also empties secure storage and navigates to
 * the data declaration page. GetPhoneNumberParts splits a number into three longs for storage in
 * app state.
 */
using EnumsNET;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Api;
using LorviVio.Models.LegacyApi;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Navigation;
using LorviVio.Utilities;
using DranoNoRemote.FirmwareModels;

namespace LorviVio.Services;

/// <summary>
/// User registration service.
/// </summary>
public class UserRegistrationService : IUserRegistrationService
{
    private IDatabaseService _databaseService;
    private ILoggerService _loggerService;
    private ILegacyApiService _webApiService;
    private IEventAggregator _eventAggregator;
    private ISecureStorageService _secureStorageService;
    private ITaskManager _taskManager;
    private INavigationService _navigationService;

    /// <summary>
    /// Constructor for a User registration service.
    /// </summary>
    /// <param name="databaseService"></param>
    /// <param name="loggerService"></param>
    /// <param name="webApiService"></param>
    /// <param name="eventAggregator"></param>
    /// <param name="secureStorageService"></param>
    /// <param name="taskManager"></param>
    /// <param name="navigationService"></param>
    public UserRegistrationService(IDatabaseService databaseService, ILoggerService loggerService, ILegacyApiService webApiService, 
                                   IEventAggregator eventAggregator, ISecureStorageService secureStorageService, 
                                   ITaskManager taskManager, INavigationService navigationService)
    {
        _databaseService = databaseService;
        _loggerService = loggerService;
        _webApiService = webApiService;
        _eventAggregator = eventAggregator;
        _secureStorageService = secureStorageService;
        _taskManager = taskManager;
        _navigationService = navigationService;
    }

    /// <summary>
    /// Register the given user. Also adds/updates their API data.
    /// </summary>
    public async void RegisterUser(string number, CountryCode countryCode, string name, string email, bool marketingConsent, bool technicalBulletinConsent)
    {
        // RegisterUser and UpdateRegisteredUser do the same work, and only this one logs an event.
        _loggerService.LogEvent("Register User", new { name, email, number, countryCode, marketingConsent, technicalBulletinConsent });

        await _databaseService.AddOrUpdateRegisteredUserAsync(new RegisteredUserModel
        {
            CountryCode = countryCode,
            Number = number,
            Name = name,
            Email = email,
            MarketingConsent = marketingConsent,
            TechnicalBulletinConsent = technicalBulletinConsent
        });

        await AddOrUpdateApiUserAsync(number, countryCode, name, email, marketingConsent, technicalBulletinConsent);

        // Subscribers are notified only after both the database write and the API call complete.
        // The bool returned by the API call does not change whether this event fires.
        _eventAggregator.GetEvent<UserRegisteredEvent>().Publish();
    }

    /// <summary>
    /// Update a registered user. This is for when the user changes their details after they've been registered. 
    /// Also adds/updates their API data.
    /// </summary>
    public async Task UpdateRegisteredUser(string number, CountryCode countryCode, string name, string email, bool marketingConsent, bool technicalBulletinConsent)
    {
        await _databaseService.AddOrUpdateRegisteredUserAsync(new RegisteredUserModel
        {
            CountryCode = countryCode,
            Number = number,
            Name = name,
            Email = email,
            MarketingConsent = marketingConsent,
            TechnicalBulletinConsent = technicalBulletinConsent
        });

        await AddOrUpdateApiUserAsync(number, countryCode, name, email, marketingConsent, technicalBulletinConsent);

        _eventAggregator.GetEvent<UserRegisteredEvent>().Publish();
    }

    /// <summary>
    /// Delete the current registered user.
    /// </summary>
    /// <returns></returns>
    public async Task DeleteRegisteredUser()
    {
        // The stored number is read before anything is deleted, because the API removal request is
        // keyed on it.
        var user = await _databaseService.GetRegisteredUserAsync();

        //remove from the Api and DB.
        var apiResult = await _webApiService.RemoveRemotesUser(new RemoveRemotesUserApiModel
        {
            Number = user.Number
        });
       
        // The local record is deleted whatever apiResult holds.
        await _databaseService.DeleteRegisteredUserAsync();

        // Setting these three flags to false returns the app to its unconfigured state.
        // ForceReregistration sets the same keys.
        Preferences.Set("AppIsConfigured", false);
        Preferences.Set("DataDeclarationAccepted", false);
        Preferences.Set("TermsAndConditionsAcceptedKey", false);
    }

    /// <summary>
    /// Get the current registered user.
    /// </summary>
    /// <returns></returns>
    public async Task<RegisteredUserModel> GetUserAsync()
    {
        return await _databaseService.GetRegisteredUserAsync();
    }

    /// <summary>
    /// Clear the stored preferences and return the user to the registration page.
    /// </summary>
    public void ForceReregistration()
    {
        // Clears every secure entry, including "UserAuthenticationConfig". The next configuration
        // read then uses any Preferences copy, or otherwise recreates the PIN-free defaults.
        _secureStorageService.RemoveAll();

        Preferences.Set("AppIsConfigured", false);
        Preferences.Set("DataDeclarationAccepted", false);
        Preferences.Set("TermsAndConditionsAcceptedKey", false);

        _taskManager.InvokeOnMainThread(() =>
        {
            // The absolute Prism URI resets the navigation stack. The navigation task is started
            // on the main thread and is not awaited.
            _navigationService.NavigateAsync("/NavigationPage/DataDeclarationPage");
        });
    }

    //Convert the phone number string into 3 numbers for storage in an app state keypart.
    public Tuple<long, long, long> GetPhoneNumberParts(string phoneNumber)
    {
        // Only "+" is removed, so "+12345" becomes "12345". The split into Lower, Mid and Upper
        // happens when AppPhoneNumberStorageFw receives PhoneNumber, and the tuple returns them in
        // that order.
        phoneNumber = phoneNumber.Replace("+", "");

        AppPhoneNumberStorageFw userMobileStorageFw = new AppPhoneNumberStorageFw { PhoneNumber = phoneNumber };

        return new Tuple<long, long, long>(userMobileStorageFw.Lower, userMobileStorageFw.Mid, userMobileStorageFw.Upper);
    }

    /// <summary>
    /// Add or update the API user.
    /// </summary>
    public async Task<bool> AddOrUpdateApiUserAsync(string number, CountryCode countryCode, string name, string email, bool marketingConsent, bool technicalBulletinConsent)
    {
        string platform = "";

        // Maps the hardware enum to the label sent to the API. Any value not listed leaves the
        // label as an empty string.
        switch (PlatformHardware.GetPlatformHardware())
        {
            case PlatformHardwareEnum.GoogleAndroid:
                {
                    platform = "Android";
                    break;
                }
            case PlatformHardwareEnum.HuaweiAndroid:
                {
                    platform = "Huawei Android";
                    break;
                }
            case PlatformHardwareEnum.Ios:
                {
                    platform = "iOS";
                    break;
                }
            case PlatformHardwareEnum.Unknown:
                {
                    platform = "Unknown";
                    break;
                }
        }

        // Country is sent as the enum's Description attribute through Enums.NET. UpdateTime is in
        // UTC, and the player id falls back to "Unavailable" when the preference is absent.
        var result = await _webApiService.AddOrUpdateRemotesUserV2(new AddOrUpdateRemotesUserV2ApiModel
        {
            Name = name,
            Country = countryCode.AsString(EnumFormat.Description),
            Email = email,
            Number = number,
            UpdateTime = DateTime.UtcNow,
            OneSignalPlayerId = Preferences.Get("AppOneSignalPlayerId", "Unavailable"),
            ConsentMarketingCommunications = marketingConsent,
            ConsentTechnicalBulletins = technicalBulletinConsent,
            Manufacturer = Microsoft.Maui.Devices.DeviceInfo.Manufacturer,
            DeviceModel = Microsoft.Maui.Devices.DeviceInfo.Model,
            DevicePlatform = platform,
            OperatingVersion = Microsoft.Maui.Devices.DeviceInfo.VersionString
        });

        // The flag is set on the first successful call and is never cleared here. Later successes
        // leave it true.
        if (result.IsSuccessStatusCode && !Preferences.Get("ApiUserUpdatedWithDeviceInfo", false))
        {
            Preferences.Set("ApiUserUpdatedWithDeviceInfo", true);
        }

        // True only for a successful HTTP status code from the API call.
        return result.IsSuccessStatusCode;
    }
}
