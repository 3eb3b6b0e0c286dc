/*
 * Backs the support tab with three ways to reach support: a WhatsApp chat, a browser live chat,
 * and an emailed issue report. Each public command calls a wrapper that checks the shared page
 * lock and dispatches onto the UI dispatcher. The wrapper then runs the handler through that
 * command's TapLock and releases the lock in a finally block, so a second tap on any button is
 * ignored while one handler runs. Navigating to the tab reads the region flag from Preferences,
 * subscribes to server changes and starts a background load of the registered user. The email
 * handler relies on that cached user, while both chat handlers fetch it again.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using DranoNoRemote.Events.Gsm;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Navigation.Regions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using BoilerplateGenerator;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.ViewModels.HomePage;

/// <summary>
/// KeepAlive false means Prism drops this view and view model from the region when it is
/// deactivated, so the next visit builds a fresh instance.
/// </summary>
[RegionMemberLifetime(KeepAlive = false)]
internal class SupportTabViewModel : BindableBase, IRegionAware
{
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly IAlertService _alertService;
    private readonly ILoggerService _loggerService;
    private readonly IEmailService _emailService;
    private readonly IEventAggregator _eventAggregator;
    
    [PrismProperty] private bool _isAustralasianUser;
    [PrismProperty] private string _userFeedback;
    [PrismProperty] private bool _supportEntryValidationFailed;
    private RegisteredUserModel _user;
    /// <summary>
    /// Shared by all three wrappers: set before dispatching and cleared only after the handler
    /// finishes. For example, tapping live chat while the WhatsApp consent alert is open returns at
    /// once.
    /// </summary>
    private bool _isPageTapLocked;
    
    public SupportTabViewModel(IUserRegistrationService userRegistrationService, IAlertService alertService, ILoggerService loggerService, IEmailService emailService,
        IEventAggregator eventAggregator)
    {
        _userRegistrationService = userRegistrationService;
        _alertService = alertService;
        _loggerService = loggerService;
        _emailService = emailService;
        _eventAggregator = eventAggregator;
        // An empty string rather than null, so the whitespace check in AuSupportCommandHandler
        // starts from a defined value.
        _userFeedback = "";
        // The locks are created here because the wrappers use the TapLock properties without
        // checking for null.
        _whatsAppButtonCommandTapLock = new TapLock();
        _liveChatButtonCommandTapLock = new TapLock();
        _auSupportCommandTapLock = new TapLock();
    }

    public bool IsAustralasianUser
    {
        get => _isAustralasianUser;
        set => SetProperty(ref _isAustralasianUser, value);
    }

    public string UserFeedback
    {
        get => _userFeedback;
        set => SetProperty(ref _userFeedback, value);
    }

    public bool SupportEntryValidationFailed
    {
        get => _supportEntryValidationFailed;
        set => SetProperty(ref _supportEntryValidationFailed, value);
    }

    [PrismTapLockCommand]
    private async Task WhatsAppButtonCommandHandler()
    {
        // The consent prompt comes first; if it is declined, the handler returns before the user
        // is fetched or anything is opened.
        bool confirmed = await _alertService.DisplayAlert(LanguageResource.PrivacyNotice, LanguageResource.ConsentToShareContactInformationWarning,
            LanguageResource.StartChat, LanguageResource.Cancel);

        if (!confirmed)
        {
            return;
        }

        _user = await _userRegistrationService.GetUserAsync();
        string text =
            $"Name: {_user.Name},\n" +
            $"User Number: {_user.Number},\n" +
            $"User Email: {_user.Email},\n" +
            $"Product Type: DranoNo Remote";

        const string zaPhoneNumber = "27000000001";
        const string auPhoneNumber = "27000000002";
        // Only ZA picks the first number; every other country code uses the second.
        string waNumber = _user.CountryCode == CountryCode.ZA ? zaPhoneNumber : auPhoneNumber;
        string whatsappUrl = $"https://wa.me/{waNumber}?text={text}";
        
        // Connectivity is checked just before launching. Without internet access, the handler
        // shows the alert and opens nothing.
        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
        {
            // Launcher hands the URI to whichever app the OS registers for it, unlike
            // Browser.OpenAsync in the live chat handler.
            await Launcher.OpenAsync(new Uri(whatsappUrl));
        }
        else
        {
            await _alertService.DisplayAlert(LanguageResource.InternetAccessRequired,
                LanguageResource.InternetRequiredForSupport, LanguageResource.Ok);
        }
    }
    
    private TapLock _whatsAppButtonCommandTapLock;
    private DelegateCommand _whatsAppButtonCommand;

    public TapLock WhatsAppButtonCommandTapLock
    {
        get => _whatsAppButtonCommandTapLock;
        set => SetProperty(ref _whatsAppButtonCommandTapLock, value);
    }

    public DelegateCommand WhatsAppButtonCommand => _whatsAppButtonCommand ??= new DelegateCommand(WhatsAppButtonCommandHandlerTapLock);

    private void WhatsAppButtonCommandHandlerTapLock()
    {
        // Returns silently when any of the three commands is already running, since the lock is
        // shared across the page.
        if (_isPageTapLocked) return;
        _isPageTapLocked = true;
        Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await WhatsAppButtonCommandTapLock.RunAsync(async () => await WhatsAppButtonCommandHandler());
            }
            finally
            {
                // In finally so the lock is released even if the handler throws; otherwise every
                // support button would stay dead until the view model is rebuilt.
                _isPageTapLocked = false;
            }
        });
    }

    [PrismTapLockCommand]
    private async Task LiveChatButtonCommandHandler()
    {
        _user = await _userRegistrationService.GetUserAsync();
        // Each query value is URL-encoded. The name and email are sent empty, and the serial and
        // product are fixed strings; only the mobile number comes from the user record.
        string parameters = $"name={HttpUtility.UrlEncode(string.Empty)}&mobile={HttpUtility.UrlEncode(_user.Number)}&email={HttpUtility.UrlEncode(string.Empty)}" +
                            $"&serial={HttpUtility.UrlEncode("00000000000000000000")}&product={HttpUtility.UrlEncode("DranoNoRemote")}";

        string livechatUrl = $"https://livechat.example/Pages/LiveChat?{parameters}";
        if (Connectivity.NetworkAccess == NetworkAccess.Internet)
        {
            await Browser.OpenAsync(new Uri(livechatUrl));
        }
        else
        {
            await _alertService.DisplayAlert(LanguageResource.InternetAccessRequired,
                LanguageResource.InternetRequiredForSupport, LanguageResource.Ok);
        }
    }
    
    private TapLock _liveChatButtonCommandTapLock;
    private DelegateCommand _liveChatButtonCommand;

    public TapLock LiveChatButtonCommandTapLock
    {
        get => _liveChatButtonCommandTapLock;
        set => SetProperty(ref _liveChatButtonCommandTapLock, value);
    }

    public DelegateCommand LiveChatButtonCommand => _liveChatButtonCommand ??= new DelegateCommand(LiveChatButtonCommandHandlerTapLock);

    private void LiveChatButtonCommandHandlerTapLock()
    {
        if (_isPageTapLocked) return;
        _isPageTapLocked = true;
        Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await LiveChatButtonCommandTapLock.RunAsync(async () => await LiveChatButtonCommandHandler());
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }

    [PrismTapLockCommand]
    public async Task AuSupportCommandHandler()
    {
        try
        {
            // The checks run in order: connectivity first, then a non-blank message. Each one that
            // fails shows its own alert and stops before any email is built.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await _alertService.DisplayAlert(LanguageResource.InternetAccessRequired, LanguageResource.InternetRequiredForSupport, LanguageResource.Ok);
                return;
            }

            if (string.IsNullOrWhiteSpace(UserFeedback))
            {
                // Set true on a blank message so the view can flag the entry, and reset below once
                // the text passes.
                SupportEntryValidationFailed = true;
                await _alertService.DisplayAlert(LanguageResource.SupportFeedbackEmpty, LanguageResource.SupportAlertDescribe, LanguageResource.Ok);
                return;
            }

            SupportEntryValidationFailed = false;
            List<string> auSOSupport = new()
            {
                "support.au@helpdesk.example"
            };
    
            List<string> nzSOSupport = new()
            {
                "support.nz@helpdesk.example"
            };

            // Only AU routes to the first list; any other country code goes to the second.
            List<string> recipientList = _user.CountryCode == CountryCode.AU ? auSOSupport : nzSOSupport;
            bool success = await _emailService.SendMailAsync("no-reply@mail.example", recipientList,
                subject: "DranoNo Remote Issue:", body: $"Reported by: {_user.Name}\nContact: {_user.Number}\nIssue Details: {UserFeedback}  \n\n");

            // A false result from SendMailAsync shows the same connectivity alert as a thrown
            // exception. The typed feedback is cleared only on success, so the user can retry
            // after a failure.
            if (success)
            {
                await _alertService.DisplayAlert(LanguageResource.Success, LanguageResource.SupportThankYou, LanguageResource.Ok);
                UserFeedback = "";
            }
            else
            {
                await _alertService.DisplayAlert(LanguageResource.InternetAccessRequired, LanguageResource.InternetRequiredForSupport, LanguageResource.Ok);
            }
        }
        catch (Exception ex)
        {
            // Exceptions are caught here and not rethrown, so the wrapper's finally still runs
            // normally.
            await _alertService.DisplayAlert(LanguageResource.InternetAccessRequired, LanguageResource.InternetRequiredForSupport, LanguageResource.Ok);
            _loggerService.LogException(ex.Message, ex);
        }
       
    }
    
    private TapLock _auSupportCommandTapLock;
    private DelegateCommand _auSupportCommand;

    public TapLock AuSupportCommandTapLock
    {
        get => _auSupportCommandTapLock;
        set => SetProperty(ref _auSupportCommandTapLock, value);
    }

    public DelegateCommand AuSupportCommand => _auSupportCommand ??= new DelegateCommand(AuSupportCommandHandlerTapLock);

    private void AuSupportCommandHandlerTapLock()
    {
        if (_isPageTapLocked) return;
        _isPageTapLocked = true;
        Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await AuSupportCommandTapLock.RunAsync(async () => await AuSupportCommandHandler());
            }
            finally
            {
                _isPageTapLocked = false;
            }
        });
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
        // The flag is read again whenever the server changes, through ServerChangedEventHandler
        // below.
        IsAustralasianUser = Preferences.Get("IsAustralasianUser", false);
        // Subscribes each time the tab is navigated to; this class never calls Unsubscribe.
        _eventAggregator.GetEvent<ServerChangedEvent>().Subscribe(ServerChangedEventHandler);
        
        // The user is loaded without awaiting, so navigation is not blocked. The field is filled
        // whenever the call completes.
        _ = Task.Run(async () =>
        {
            _user = await _userRegistrationService.GetUserAsync();
        });
        
    }

    private void ServerChangedEventHandler()
    {
        IsAustralasianUser = Preferences.Get("IsAustralasianUser", false);
    }

    /// <summary>
    /// Returning true tells Prism to reuse this instance for any navigation request that targets
    /// this view.
    /// </summary>
    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        return true;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }
}
