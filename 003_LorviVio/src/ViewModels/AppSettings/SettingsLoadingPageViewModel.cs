using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using Prism.Events;

namespace LorviVio.ViewModels.AppSettings;

/// <summary>
/// Shows a loading title while a setting is applied or the V1 data is remapped, then rebuilds the
/// app from a new HomeShell root. Without a navigation model (the start-up route) it runs the
/// data remap.
/// </summary>
internal class SettingsLoadingPageViewModel : BindableBase, IInitialize
{
    private readonly INavigationService _navigationService;
    private readonly IDataRemapService _dataRemapService;
    private readonly IEventAggregator _eventAggregator;
    private readonly ITaskManager _taskManager;

    private string _title;

    public SettingsLoadingPageViewModel(INavigationService navigationService,
                                        IDataRemapService dataRemapService,
                                        IEventAggregator eventAggregator,
                                        ITaskManager taskManager)
    {
        _navigationService = navigationService;
        _dataRemapService = dataRemapService;
        _eventAggregator = eventAggregator;
        _taskManager = taskManager;
        _title = LanguageResource.Loading;
    }

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public void Initialize(INavigationParameters parameters)
    {
        var settingsLoadingType = SettingsLoadingType.DataRemap;

        if (parameters.ContainsKey(nameof(SettingsLoadingPageNavigationModel)))
        {
            var navigationModel = parameters.GetValue<SettingsLoadingPageNavigationModel>(nameof(SettingsLoadingPageNavigationModel));

            Title = navigationModel.Title ?? Title;
            settingsLoadingType = navigationModel.SettingsLoadingType;
        }

        Task.Run(async () =>
        {
            // Never throws; a failed remap leaves DataRemapRequired set and is retried at the next
            // start.
            if (settingsLoadingType == SettingsLoadingType.DataRemap)
            {
                await _dataRemapService.RemapDatabaseV1ToV2();
            }

            await _taskManager.InvokeOnMainThreadAsync(async () =>
            {
                // The pages under this one were built with the old language or layout.
                if (settingsLoadingType != SettingsLoadingType.DataRemap)
                {
                    _eventAggregator.GetEvent<RootChangedEvent>().Publish();
                }

                await _navigationService.NavigateAsync($"/{nameof(NavigationPage)}/{nameof(Views.HomePage.HomeShell)}");
            });
        });
    }
}
