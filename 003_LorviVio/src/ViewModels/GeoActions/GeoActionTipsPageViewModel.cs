/*
 * View model for a tips page whose bindable state starts with IsInitializing set. Initialize
 * clears that flag from a background task that hands the assignment back to the main thread. It
 * also decides whether the Wi-Fi settings button is shown. Two command handlers open the Wi-Fi or
 * location settings through the permission service.
 */
using BoilerplateGenerator;
using LorviVio.Interfaces;
using LorviVio.Utilities;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.GeoActions;
partial class GeoActionTipsPageViewModel : BindableBase, IInitialize
{
    readonly ITaskManager taskManager;
    readonly IPermissionService permissionService;

    [PrismProperty]
    bool _isInitializing;
    [PrismProperty]
    bool _showOpenWifiSettingsButton;

    public GeoActionTipsPageViewModel(ITaskManager taskManager,
                                        IPermissionService permissionService)
    {
        this.taskManager = taskManager;
        this.permissionService = permissionService;

        _isInitializing = true;
    }

    #region Inherited Methods
    public void Initialize(INavigationParameters parameters)
    {
        // The assignment is posted through the task manager onto the main thread, so the bound
        // flag is only changed there.
        _ = Task.Run(() =>
        {
            taskManager.InvokeOnMainThread(() =>
            {
                IsInitializing = false;
            });
        });
        // Android 10 is API level 29, so the button shows on Android 10 and later and stays hidden
        // on older Android and on other platforms.
        ShowOpenWifiSettingsButton = PlatformHardware.IsAndroid() && OperatingSystem.IsAndroidVersionAtLeast(29);
    }
    #endregion

    [PrismCommand]
    void OpenWifiSettingsCommandHandler()
    {
        // The platform is checked again here, so on other platforms the command does nothing.
        if (PlatformHardware.IsAndroid())
        {
            permissionService.ShowWifiSettings();
        }
    }

    [PrismCommand]
    void OpenLocationSettingsCommandHandler()
    {
        permissionService.ShowLocationSettings();
    }
}
