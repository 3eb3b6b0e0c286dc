/*
 * Runs the app authentication step. The command handler asks the authentication service to
 * authenticate for this page and, only on success, navigates to the home shell after a short
 * delay. Initialize starts a background task that clears the initializing flag on the main thread.
 * The tap lock field is created with the command field and belongs to the handler marked as a tap
 * lock command.
 */
using BoilerplateGenerator;
using LorviVio.Enums.Security;
using LorviVio.Interfaces;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using LorviVio.Models;
using Prism.Commands;

namespace LorviVio.ViewModels.AppAuthentication
{
    internal partial class AppAuthenticationPageViewModel : BindableBase, IInitialize
    {
        private readonly ITaskManager _taskManager;
        private readonly IUserAuthenticationService _userAuthenticationService;
        private readonly INavigationService _navigationService;

        #region PrismPropertyAttribute
        [PrismProperty]
        private bool _isInitializing;
        #endregion

        private bool _isPageTapLocked;
        private TapLock _authenticateCommandTapLock;
        private DelegateCommand _authenticateCommand;

        public AppAuthenticationPageViewModel(ITaskManager taskManager,
            IUserAuthenticationService userAuthenticationService,
            INavigationService navigationService)
        {
            _taskManager = taskManager;
            _userAuthenticationService = userAuthenticationService;
            _navigationService = navigationService;

            _isInitializing = true;
            _authenticateCommandTapLock = new TapLock();
        }

        public void Initialize(INavigationParameters parameters)
        {
            // The background task does no work of its own and only queues the flag change to the
            // main thread. The flag therefore clears after Initialize has already returned.
            _ = Task.Run(() =>
            {
                _taskManager.InvokeOnMainThread(() =>
                {
                    IsInitializing = false;
                });
            });
        }

        #region TapLock Commands
        [PrismTapLockCommand]
        private async Task AuthenticateCommandHandler()
        {
            var result = await _userAuthenticationService.AuthenticateUser(AuthenticationRequestTypeEnum.AppAuthenticationPage);

            // Any status other than AuthenticationSuccess returns silently and leaves the user on
            // this page with no message.
            if (result.AuthenticationStatus != UserAuthenticationStatusEnum.AuthenticationSuccess)
            {
                return;
            }
            
            // Navigation waits 300 ms on the main thread. The leading "/" in the absolute URI
            // replaces the navigation stack, so this page is not left behind the home shell.
            _taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(300), () =>
            {
                _ = _navigationService.NavigateAsync($"/{nameof(NavigationPage)}/{nameof(Views.HomePage.HomeShell)}");
            });
        }
        #endregion TapLock Commands
    }
}
