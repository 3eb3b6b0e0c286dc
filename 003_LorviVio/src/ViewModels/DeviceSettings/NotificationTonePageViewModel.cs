using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

/// <summary>
/// Lists the phone's notification tones after "Default" and stores the one picked on the Ultra
/// device it was opened for, playing it as a preview. The stored index is the tone's position in
/// this list, so the first phone tone is 1 (the one-based index PlayCustomNotificationTone reads).
/// </summary>
internal partial class NotificationTonePageViewModel : BindableBase, IInitialize
{
    #region Services

    private readonly ITaskManager _taskManager;

    private readonly IDatabaseService _databaseService;

    private readonly ICustomNotificationService _customNotificationService;

    #endregion

    #region Properties

    [PrismProperty] private ObservableCollection<string> _notificationTones;

    [PrismProperty] private string _selectedNotificationTone;

    /// <summary>
    /// Stays true while the stored tone is being selected, so that selection plays and stores
    /// nothing.
    /// </summary>
    private bool _isInitializing;

    private OperatorModel _device;

    #endregion

    public NotificationTonePageViewModel(
        ITaskManager taskManager,
        IDatabaseService databaseService,
        ICustomNotificationService customNotificationService)
    {
        _taskManager = taskManager;
        _databaseService = databaseService;
        _customNotificationService = customNotificationService;

        _isInitializing = true;
        _notificationTones = [];
    }

    public void Initialize(INavigationParameters parameters)
    {
        _device = parameters.GetValue<OperatorModel>(NavigationConstants.UltraDeviceNotificationToneNavigationModel);

        if (_device is null)
        {
            return;
        }

        Task.Run(async () =>
        {
            var tones = await _customNotificationService.GetCustomNotificationTones();

            _taskManager.InvokeOnMainThread(() =>
            {
                NotificationTones = new ObservableCollection<string>(tones.Prepend(LanguageResource.Default));
                SelectedNotificationTone = NotificationTones.Contains(_device.CustomNotificationTone)
                    ? _device.CustomNotificationTone
                    : LanguageResource.Default;
                _isInitializing = false;
            });
        });
    }

    [PrismCommand]
    private void NotificationToneSelectedCommandHandler()
    {
        if (_isInitializing || SelectedNotificationTone is null)
        {
            return;
        }

        _customNotificationService.PreviewCustomNotificationTone(SelectedNotificationTone);

        _device.CustomNotificationTone = SelectedNotificationTone;
        _device.CustomNotificationToneIndex = NotificationTones.IndexOf(SelectedNotificationTone);

        var device = _device;
        Task.Run(() => _databaseService.UpdateOperatorAsync(device));
    }
}
