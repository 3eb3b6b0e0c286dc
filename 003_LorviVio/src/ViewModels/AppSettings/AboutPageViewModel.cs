/*
 * Backs the About settings page. On initialization it reads the app's current version off the main
 * thread, then on the main thread builds the app-updates menu item that shows it and clears
 * IsInitializing. Two tap-locked commands open the data declaration and terms pages in viewing
 * mode. The menu item's own tap command opens the app-updates page. The two tap-locked handlers
 * dispatch navigation through the task manager's main-thread call and log any exception their try
 * block catches.
 */
using BoilerplateGenerator;
using MauiIcons.Material.Outlined;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.AppSettings
{
    partial class AboutPageViewModel : BindableBase, IInitialize
    {
        #region --- Private ---

        private readonly ITaskManager _taskManager;
        private readonly INavigationService _navigationService;
        private readonly ILoggerService _loggerService;
        private readonly IAppUpdateService _appUpdateService;
       
        private bool _tapLock;
        private bool _isPageTapLocked;

        #endregion

        #region --- Properties ---

        /// <summary>
        /// Set true in the constructor and cleared on the main thread only after
        /// AppUpdatesSettingsMenuItem has been assigned, so it marks the window in which the menu
        /// item is still null.
        /// </summary>
        [PrismProperty]
        private bool _isInitializing;

        /// <summary>
        /// Null until Initialize completes, because the item's text needs the version that is read
        /// in the background.
        /// </summary>
        [PrismProperty]
        private SettingsMenuItemModel _appUpdatesSettingsMenuItem;
        
        #endregion
        
        #region --- Constructor ---

        public AboutPageViewModel(ITaskManager taskManager, ICustomToastService toastService,
            INavigationService navigationService, ILoggerService loggerService,
            IAppUpdateService appUpdateService)
        {
            _taskManager = taskManager;
            _navigationService = navigationService;
            _loggerService = loggerService;
            _appUpdateService = appUpdateService;
            _isInitializing = true;

            // Each of the two tap-locked commands gets its own TapLock instance rather than
            // sharing one.
            _viewDataDeclarationCommandTapLock = new TapLock();
            _viewTermsAndConditionsCommandTapLock = new TapLock();
        }

        #endregion

        #region --- Overrides ---

        public void Initialize(INavigationParameters parameters)
        {
            // The version lookup runs on a thread-pool thread. Both bindable properties are then
            // assigned inside InvokeOnMainThread, so the view's bindings see the changes from the
            // main thread.
            Task.Run(() =>
            {
                var currentVersion = _appUpdateService.GetCurrentVersion();
                
                _taskManager.InvokeOnMainThread(() =>
                {
                    AppUpdatesSettingsMenuItem = GetAppUpdatesSettingsMenuItem(currentVersion);
                    IsInitializing = false;
                });
            });
        }

        #endregion

        #region --- Public properties ---

        #region ViewDataDeclarationCommand

        [PrismTapLockCommand]
        private async void ViewDataDeclarationCommandHandler()
        {
            try
            {
                // The model is stored under its type name as the key, so the receiving page must
                // read it with that same name. IsViewing is set to true for this entry point.
                var navigationParameters = new NavigationParameters
                {
                    { nameof(DataDeclarationPageNavigationModel), new DataDeclarationPageNavigationModel { IsViewing = true } },
                };

                await Task.Run(() =>
                {
                    _taskManager.InvokeOnMainThread(async () =>
                    {
                        await _navigationService.NavigateAsync("DataDeclarationPage", navigationParameters);
                    });
                });
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception.Message, exception);
            }
        }

        #endregion

        #region ViewTermsAndConditionsCommand

        [PrismTapLockCommand]
        private async void ViewTermsAndConditionsCommandHandler()
        {
            try
            {
                // Same key convention as the data declaration handler, with IsViewing set to true.
                var navigationParameters = new NavigationParameters
                {
                    { nameof(TermsAndConditionsPageNavigationModel), new TermsAndConditionsPageNavigationModel { IsViewing = true } },
                };

                await Task.Run(() =>
                {
                    _taskManager.InvokeOnMainThread(async () =>
                    {
                        await _navigationService.NavigateAsync("TermsAndConditionsPage", navigationParameters);
                    });
                });
            }
            catch (Exception exception)
            {
                _loggerService.LogException(exception.Message, exception);
            }
        }

        #endregion

        #region AppUpdateCommand

        /// <summary>
        /// Bound as the menu item's OnTappedCommand in GetAppUpdatesSettingsMenuItem. Unlike the
        /// two handlers above, it passes no parameters and has no tap lock or try block.
        /// </summary>
        private void AppUpdatesCommandHandler()
        {
            _navigationService.NavigateAsync("AppUpdatesPage");
        }

        #endregion
        
        #endregion
        
        #region --- Private helpers ---

        #region GetAppUpdatesSettingsMenuItem

        /// <summary>
        /// Builds the item from localized resources. The version is appended to the localized
        /// CurrentVersion label after one space, so version 2.4.1 gives that label followed by "
        /// 2.4.1".
        /// </summary>
        private SettingsMenuItemModel GetAppUpdatesSettingsMenuItem(string currentVersion)
        {
            return new SettingsMenuItemModel
            {
                Title = LanguageResource.AppUpdates,
                Description = LanguageResource.AppUpdatesDescription,
                Icon = MaterialOutlinedIcons.NewReleases,
                OnTappedCommand = new DelegateCommand(AppUpdatesCommandHandler),
                SelectedSettingsText = $"{LanguageResource.CurrentVersion} {currentVersion}"
            };
        }

        #endregion

        #endregion
    }

}
