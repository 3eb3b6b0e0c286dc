/*
 * Lets the user pick which tab opens first. The stored choice is loaded in the background, and the
 * three tap commands only change the in-memory DefaultHomeView. The choice is written to the
 * database when the page disappears.
 */
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Interfaces;
using Prism.Commands;

namespace LorviVio.ViewModels.AppSettings;

internal class DefaultHomeTabPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    private readonly IDatabaseService _databaseService;
    private readonly ITaskManager _taskManager;
    
    private bool _isInitializing;

    private DefaultHomeViewEnum _defaultHomeView;

    private Models.SettingsModel _settings;

    private DelegateCommand _favoritesTappedCommand;
    private DelegateCommand _homeTappedCommand;
    private DelegateCommand _inboxTappedCommand;

    public DefaultHomeTabPageViewModel(IDatabaseService databaseService,
                                       ITaskManager taskManager)
    {
        _databaseService = databaseService;
        _taskManager = taskManager;
        _isInitializing = true;
    }

    public bool IsInitializing
    {
        get => _isInitializing;
        set => SetProperty(ref _isInitializing, value);
    }

    public DefaultHomeViewEnum DefaultHomeView
    {
        get => _defaultHomeView;
        set => SetProperty(ref _defaultHomeView, value);
    }
    
    public void Initialize(INavigationParameters parameters)
    {
        // Settings are read off the UI thread, and the bound properties are set on the main
        // thread.
        Task.Run(async () =>
        {
            _settings = await _databaseService.GetSettingsAsync();

            _taskManager.InvokeOnMainThread(() =>
            {
                DefaultHomeView = _settings.DefaultHomeView;
                IsInitializing = false;
            });
        });
    }

    #region Commands

    /// <summary>
    /// Each tap just overwrites the selection; nothing is saved until OnDisappearing.
    /// </summary>
    public DelegateCommand FavoritesTappedCommand =>
        _favoritesTappedCommand ??= new DelegateCommand(FavoritesTappedCommandHandler);

    public DelegateCommand HomeTappedCommand =>
        _homeTappedCommand ??= new DelegateCommand(HomeTappedCommandHandler);

    public DelegateCommand InboxTappedCommand =>
        _inboxTappedCommand ??= new DelegateCommand(InboxTappedCommandHandler);
    
    private void FavoritesTappedCommandHandler()
    {
        DefaultHomeView = DefaultHomeViewEnum.Favorites;
    }

    private void HomeTappedCommandHandler()
    {
        DefaultHomeView = DefaultHomeViewEnum.Home;
    }

    private void InboxTappedCommandHandler()
    {
        DefaultHomeView = DefaultHomeViewEnum.Inbox;
    }

    #endregion

    public void OnAppearing()
    {
    }

    public void OnDisappearing()
    {
        // Skips the write when the settings never loaded or the choice equals the stored one; for
        // example, stored Home with Home still selected saves nothing.
        if (_settings == null ||
            _settings.DefaultHomeView == DefaultHomeView)
        {
            return;
        }
        
        // Mutates the loaded settings object and saves it in the background without awaiting the
        // result.
        Task.Run(async () =>
        {
            _settings.DefaultHomeView = DefaultHomeView;
            
            await _databaseService.UpdateSettingsAsync(_settings);
        });
    }
}
