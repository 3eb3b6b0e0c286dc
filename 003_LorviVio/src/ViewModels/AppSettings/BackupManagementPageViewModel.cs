/*
 * Drives the backup settings page. It loads the stored backup and settings in the background, then
 * shows whether a backup exists and whether it is synced online. It offers three commands: check
 * online, create a backup and restore one. Each command goes through RunWithPageTapLock, so only
 * one of them runs on the page at a time. Creating and restoring each subscribe a handler to an
 * event before calling the backup service, and that handler unsubscribes itself when the event
 * arrives. On leaving, the latest settings are compared with those captured at load to tell the
 * previous page whether the action status frame layout changed.
 */
using LanguageResources = LorviVio.Resources.LanguageResources;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Events.Backups;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Models.Backups;
using Prism.Commands;
using Prism.Events;

namespace LorviVio.ViewModels.AppSettings;

internal class BackupManagementPageViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IBackupService _backupService;
    private readonly ITaskManager _taskManager;
    private readonly IAlertService _alertService;
    private readonly ILoggerService _loggerService;
    private readonly IDatabaseService _databaseService;
    private readonly INavigationService _navigationService;

    private bool _backupIsSynced;
    
    private bool _backupVisible;

    private bool _isInitializing;

    private BackupModel _backupModel;
    
    private SettingsModel _settings;
    /// <summary>
    /// Layout captured at load, which OnNavigatedFrom compares with the current settings; it is
    /// only set when a stored backup exists.
    /// </summary>
    private Enums.ActionStatusFrameLayoutEnum _previousAppearanceSettings;
    /// <summary>
    /// Page-wide guard shared by all three commands, on top of each command's own TapLock.
    /// </summary>
    private bool _isPageTapLocked;

    private TapLock _checkOnlineCommandTapLock;
    private DelegateCommand _checkOnlineCommand;
    private TapLock _createBackupCommandTapLock;
    private DelegateCommand _createBackupCommand;
    private TapLock _restoreBackupCommandTapLock;
    private DelegateCommand _restoreBackupCommand;

    public BackupManagementPageViewModel(IEventAggregator eventAggregator,
                                         IBackupService backupService,
                                         ITaskManager taskManager,
                                         IAlertService alertService,
                                         ILoggerService loggerService,
                                         INavigationService navigationService,
                                         IDatabaseService databaseService)
    {
        _eventAggregator = eventAggregator;
        _backupService = backupService;
        _taskManager = taskManager;
        _alertService = alertService;
        _loggerService = loggerService;
        _databaseService = databaseService;
        _navigationService = navigationService;

        _isInitializing = true;

        // Starts as an empty model so bindings have an object before the stored backup has been
        // read.
        _backupModel = new BackupModel();

        _checkOnlineCommandTapLock = new TapLock();
        _createBackupCommandTapLock = new TapLock();
        _restoreBackupCommandTapLock = new TapLock();
    }

    public bool BackupIsSynced
    {
        get => _backupIsSynced;
        set => SetProperty(ref _backupIsSynced, value);
    }

    public bool BackupVisible
    {
        get => _backupVisible;
        set => SetProperty(ref _backupVisible, value);
    }

    public bool IsInitializing
    {
        get => _isInitializing;
        set => SetProperty(ref _isInitializing, value);
    }

    public BackupModel BackupModel
    {
        get => _backupModel;
        set => SetProperty(ref _backupModel, value);
    }

    public TapLock CheckOnlineCommandTapLock
    {
        get => _checkOnlineCommandTapLock;
        set => SetProperty(ref _checkOnlineCommandTapLock, value);
    }

    public DelegateCommand CheckOnlineCommand =>
        _checkOnlineCommand ??= new DelegateCommand(CheckOnlineCommandHandlerTapLock);

    public TapLock CreateBackupCommandTapLock
    {
        get => _createBackupCommandTapLock;
        set => SetProperty(ref _createBackupCommandTapLock, value);
    }

    public DelegateCommand CreateBackupCommand =>
        _createBackupCommand ??= new DelegateCommand(CreateBackupCommandHandlerTapLock);

    public TapLock RestoreBackupCommandTapLock
    {
        get => _restoreBackupCommandTapLock;
        set => SetProperty(ref _restoreBackupCommandTapLock, value);
    }

    public DelegateCommand RestoreBackupCommand =>
        _restoreBackupCommand ??= new DelegateCommand(RestoreBackupCommandHandlerTapLock);
    
    public void Initialize(INavigationParameters parameters)
    {
        // Both reads run off the UI thread, and all bound properties are then set inside
        // InvokeOnMainThread.
        Task.Run(async () =>
        {
            _settings = await _databaseService.GetSettingsAsync();

            var backup = await _backupService.GetBackupAsync();
            
            _taskManager.InvokeOnMainThread(() =>
            {
                // With no stored backup the page just stops loading and keeps the empty model,
                // leaving BackupVisible false.
                if (backup is null)
                {
                    IsInitializing = false;
                    
                    return;
                }

                BackupModel = backup;
                BackupIsSynced = BackupModel.IsSynced;
                BackupVisible = BackupModel is not null;
                IsInitializing = false;
                
                _previousAppearanceSettings = _settings.SelectedActionStatusFrameLayout;
            });
        });
    }

    public async Task CheckOnlineCommandHandler()
    {
        try
        {
            // Without internet the user is alerted and the backup service is not called at all.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await _alertService.DisplayAlert(LanguageResources.LanguageResource.InternetAccessRequired,
                                                 LanguageResources.LanguageResource.InternetRequiredForBackups,
                                                 LanguageResources.LanguageResource.Ok);
                
                return;
            }
            
            await _backupService.CheckForNewerOnlineBackupAsync(true);

            // Re-reads the stored backup after the online check; a null result returns before the
            // visibility and sync flags are touched.
            BackupModel = await _backupService.GetBackupAsync();
            if (BackupModel is null)
            {
                return;
            }
                    
            BackupVisible = BackupModel is not null;
            BackupIsSynced = BackupModel?.IsSynced ?? false;

        }
        catch (Exception ex)
        {
            // Any exception in the check, not only a network one, shows the same internet-required
            // alert and is logged.
            await _alertService.DisplayAlert(LanguageResources.LanguageResource.InternetAccessRequired,
                                             LanguageResources.LanguageResource.InternetRequiredForBackups,
                                             LanguageResources.LanguageResource.Ok);
            
            _loggerService.LogException(ex.Message, ex);
        }
    }

    public async Task CreateBackupCommandHandler()
    {
        // Marked unsynced up front; only BackupOnlineSyncCompleteEventHandler sets it back to
        // true, when the sync-complete event is published.
        BackupIsSynced = false;
        
        // Subscribed before GenerateBackup so the completion event is handled even if it is
        // published while that call runs.
        _eventAggregator.GetEvent<BackupOnlineSyncCompleteEvent>().Subscribe(BackupOnlineSyncCompleteEventHandler);
        
        await _backupService.GenerateBackup();
        
        BackupModel = await _backupService.GetBackupAsync();
        
        if (BackupModel is null)
        {
            return;
        }

        BackupVisible = BackupModel is not null;
    }

    public async Task RestoreBackupCommandHandler()
    {
        // The restore goes ahead only when the user confirms the warning dialog; choosing Cancel
        // returns false.
        var restoreBackup =
            await _alertService.DisplayAlert(LanguageResources.LanguageResource.BackupRestoreWarningPopupTitle,
                                             LanguageResources.LanguageResource.BackupRestoreWarningPopupBody,
                                             LanguageResources.LanguageResource.Ok,
                                             LanguageResources.LanguageResource.Cancel);

        if (!restoreBackup)
        {
            return;
        }
        
        // Subscribed before RestoreBackup so a language event published during the restore is
        // handled.
        _eventAggregator.GetEvent<LanguageSettingsSetEvent>()
                        .Subscribe(LanguageSettingsSetEventHandler);
        
        await _backupService.RestoreBackup();
        
        // Re-read after the restore so OnNavigatedFrom compares the restored layout, not the one
        // loaded when the page opened.
        _settings = await _databaseService.GetSettingsAsync();
    }

    private void CheckOnlineCommandHandlerTapLock()
    {
        RunWithPageTapLock(() => CheckOnlineCommandTapLock, CheckOnlineCommandHandler);
    }

    private void CreateBackupCommandHandlerTapLock()
    {
        RunWithPageTapLock(() => CreateBackupCommandTapLock, CreateBackupCommandHandler);
    }

    private void RestoreBackupCommandHandlerTapLock()
    {
        RunWithPageTapLock(() => RestoreBackupCommandTapLock, RestoreBackupCommandHandler);
    }

    /// <summary>
    /// Runs a command handler on the UI dispatcher behind the page-wide flag. A tap that arrives
    /// while any handler of this page is still running is dropped, not queued: tapping Create and
    /// then Restore in quick succession runs only Create.
    /// </summary>
    private void RunWithPageTapLock(Func<TapLock> getTapLock, Func<Task> handler)
    {
        if (_isPageTapLocked)
        {
            return;
        }

        _isPageTapLocked = true;

        Application.Current.Dispatcher.Dispatch(async () =>
        {
            try
            {
                // The TapLock is read through the getter when the dispatched work runs, so
                // whichever instance is current at that moment is used.
                await getTapLock().RunAsync(handler);
            }
            finally
            {
                // Cleared in finally so an exception from a handler does not leave the whole page
                // locked.
                _isPageTapLocked = false;
            }
        });
    }

    private void LanguageSettingsSetEventHandler(LanguageSettingsSet languageSettingsSet)
    {
        // Unsubscribed first so this handler reacts to only one language event per restore.
        _eventAggregator.GetEvent<LanguageSettingsSetEvent>().Unsubscribe(LanguageSettingsSetEventHandler);

        // The restore already applied the backup's language; the loading page rebuilds the pages in it.
        if (!languageSettingsSet.NavigateToLanguageLoadingPage)
        {
            return;
        }

        var settingsLoadingNavParams = new NavigationParameters
        {
            { nameof(SettingsLoadingPageNavigationModel), new SettingsLoadingPageNavigationModel
                {
                    Title = LanguageResources.LanguageResource.ApplyingLanguage,
                    SettingsLoadingType = SettingsLoadingType.ApplyingLanguage
                }
            }
        };

        // Navigation to the loading page is marshalled to the main thread through the task
        // manager.
        _taskManager.InvokeOnMainThread(() => _navigationService.NavigateAsync(nameof(Views.AppSettings.SettingsLoadingPage), settingsLoadingNavParams));
    }
    
    private void BackupOnlineSyncCompleteEventHandler()
    {
        // Removed on the first sync-complete event; the synced flag is then set on the main
        // thread.
        _eventAggregator.GetEvent<BackupOnlineSyncCompleteEvent>().Unsubscribe(BackupOnlineSyncCompleteEventHandler);
        
        _taskManager.InvokeOnMainThread(() =>
        {
            BackupIsSynced = true;
        });
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
        // Nothing is reported if the settings never loaded or the layout is unchanged.
        if (_settings == null || _settings.SelectedActionStatusFrameLayout == _previousAppearanceSettings)
        {
            return;
        }

        var navigationModel = new BackupManagementPageNavigationModel
                              {
                                  SelectedAppearanceSettingChanged = true
                              };
        
        // The flag goes back to the previous page in the navigation parameters under this key.
        parameters.Add("BackupManagementPageNavigationModel", navigationModel);
    }

    public void OnNavigatedTo(INavigationParameters parameters)
    {
    }
}
