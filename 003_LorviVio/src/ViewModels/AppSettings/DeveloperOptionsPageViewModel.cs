/*
 * Shows the developer settings, which hold one menu item for the server, built from the registered
 * user loaded at initialization. Tapping that item opens an item selection page listing the server
 * enum values. When that page returns a choice, OnNavigatedTo stores the new server on the user,
 * saves it, rebuilds the menu and publishes a server-changed event. The page-wide tap flag and the
 * command's TapLock keep a quick second tap from opening the selection page twice.
 */
using LanguageResources = LorviVio.Resources.LanguageResources;
using System.Collections.ObjectModel;
using EnumsNET;
using DranoNoRemote.Events.Gsm;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using MauiIcons.Material.Outlined;
using Prism.Commands;
using Prism.Events;

namespace LorviVio.ViewModels.AppSettings;

internal class DeveloperOptionsPageViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware
{
    private readonly ITaskManager _taskManager;
    private readonly IUserRegistrationService _userRegistrationService;
    private readonly INavigationService _navigationService;
    private readonly IDatabaseService _databaseService;
    private readonly IEventAggregator _eventAggregator;
    
    private bool _isInitializing;
    
    /// <summary>
    /// Replaced wholesale, never edited in place, whenever the menu is rebuilt.
    /// </summary>
    private ObservableCollection<SettingsMenuItemModel> _developerSettingsMenuItems;

    /// <summary>
    /// Null until Initialize finishes; both the command handler and OnNavigatedTo return early
    /// while it is null.
    /// </summary>
    private RegisteredUserModel _registeredUser;
    
    private bool _isPageTapLocked;

    private TapLock _serverSelectionTappedCommandTapLock;
    private DelegateCommand _serverSelectionTappedCommand;

    public DeveloperOptionsPageViewModel(ITaskManager taskManager,
                                         IUserRegistrationService userRegistrationService,
                                         INavigationService navigationService,
                                         IDatabaseService databaseService,
                                         IEventAggregator eventAggregator)
    {
        _taskManager = taskManager;
        _userRegistrationService = userRegistrationService;
        _navigationService = navigationService;
        _databaseService = databaseService;
        _eventAggregator = eventAggregator;
        
        _isInitializing = true;

        _developerSettingsMenuItems = new ObservableCollection<SettingsMenuItemModel>();
        
        _serverSelectionTappedCommandTapLock = new TapLock();
    }

    public bool IsInitializing
    {
        get => _isInitializing;
        set => SetProperty(ref _isInitializing, value);
    }

    public ObservableCollection<SettingsMenuItemModel> DeveloperSettingsMenuItems
    {
        get => _developerSettingsMenuItems;
        set => SetProperty(ref _developerSettingsMenuItems, value);
    }

    public TapLock ServerSelectionTappedCommandTapLock
    {
        get => _serverSelectionTappedCommandTapLock;
        set => SetProperty(ref _serverSelectionTappedCommandTapLock, value);
    }

    public void Initialize(INavigationParameters parameters)
    {
        Task.Run(async () =>
        {
            _registeredUser = await _userRegistrationService.GetUserAsync();
            
            // Built on the background thread; only the collection assignment happens on the main
            // thread.
            var settingsItems = GenerateSettingsItems(_registeredUser);
        
            _taskManager.InvokeOnMainThread(() =>
            {
                DeveloperSettingsMenuItems = new(settingsItems);

                IsInitializing = false;
            });
        });
    }

    #region Commands

    public DelegateCommand ServerSelectionTappedCommand =>
        _serverSelectionTappedCommand ??= new DelegateCommand(ServerSelectionTappedCommandHandlerTapLock);

    private void ServerSelectionTappedCommandHandlerTapLock()
    {
        // A tap while a previous one is still running is dropped.
        if (_isPageTapLocked)
        {
            return;
        }

        _isPageTapLocked = true;

        Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                await ServerSelectionTappedCommandTapLock.RunAsync(ServerSelectionTappedCommandHandler);
            }
            finally
            {
                // Reset in finally so a failed navigation does not leave the page locked.
                _isPageTapLocked = false;
            }
        });
    }
    
    private async Task ServerSelectionTappedCommandHandler()
    {
        if (_registeredUser is null)
        {
            return;
        }
        
        // Lists each server enum value except the one numbered 0 and marks the user's current
        // server as selected; a value with no Description gets an empty name.
        var serverSelectionItems = Enum.GetValues<ServerSelectionEnum>()
                                       .ToList()
                                       .Where(serverEnum => (int)serverEnum is not 0)
                                       .Select(serverEnum => new SelectionItemModel
                                                             {
                                                                 Name = serverEnum.AsString(EnumFormat.Description) ?? "",
                                                                 Selected = serverEnum == _registeredUser.Server,
                                                                 SelectionValue = serverEnum
                                                             }).ToList();

        // SelectedItem is the user's current server, or null when that server is the excluded zero
        // value.
        var navigationParameters = new NavigationParameters
                             {
                                 {
                                     "ItemSelectionPageNavigationModel", new ItemSelectionPageNavigationModel
                                     {
                                         Title = LanguageResources.LanguageResource.ServerSelection,
                                         SelectableItems = serverSelectionItems,
                                         SelectedItem = serverSelectionItems.FirstOrDefault(server => server.Selected),
                                     }
                                 }
                             };

        await _navigationService.NavigateAsync("ItemSelectionPage", navigationParameters);
    }
    
    #endregion
    
    /// <summary>
    /// Returns a new list on each call; its single item shows the user's server description and
    /// opens the selection page through the lazily created command.
    /// </summary>
    private List<SettingsMenuItemModel> GenerateSettingsItems(RegisteredUserModel user)
    {
        return
        [
            new SettingsMenuItemModel
            {
                Title = LanguageResources.LanguageResource.ServerSelection,
                SelectedSettingsText = user.Server.AsString(EnumFormat.Description),
                Icon = MaterialOutlinedIcons.ViewModule,
                OnTappedCommand = ServerSelectionTappedCommand
            }
        ];
    }

    public void OnNavigatedFrom(INavigationParameters parameters) {}

    public void OnNavigatedTo(INavigationParameters parameters)
    {
        if (_registeredUser is null)
        {
            return;
        }

        // Only a result from the item selection page is acted on; any other arrival leaves the
        // menu as it is.
        if (parameters.ContainsKey("ItemSelectionPageReturnNavigationModel"))
        {
            var retVal = parameters.GetValue<ItemSelectionPageReturnNavigationModel>("ItemSelectionPageReturnNavigationModel");

            // A selection that is empty or carries no value changes nothing.
            if (retVal.SelectedItem is null || retVal.SelectedItem.SelectionValue is null)
            {
                return;
            }
            
            var serverSection = (ServerSelectionEnum)retVal.SelectedItem.SelectionValue;
            // The preference is true only for Au, and it is written before the database save.
            Preferences.Set("IsAustralasianUser", serverSection == ServerSelectionEnum.Au);
            _registeredUser.Server = serverSection;
            
            // Order: save the user, rebuild the items, publish the event, then swap the collection
            // on the main thread; the event is published from the background thread.
            Task.Run(async () =>
            {
                await _databaseService.AddOrUpdateRegisteredUserAsync(_registeredUser);
                var settingsItems = GenerateSettingsItems(_registeredUser);

                _eventAggregator.GetEvent<ServerChangedEvent>().Publish();
            
                _taskManager.InvokeOnMainThread(() =>
                {
                    DeveloperSettingsMenuItems = new(settingsItems);
                });
            });
        }
    }
}
