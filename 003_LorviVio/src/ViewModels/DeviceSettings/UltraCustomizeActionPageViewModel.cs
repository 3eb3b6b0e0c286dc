/*
 * Edits one Ultra IO action: its name, the colours of its on and off states, and its icon.
 * Initialize takes the first action of the passed selection and binds it on the main thread. The
 * colour and icon commands open child pages, and OnNavigatedTo applies whatever those pages go
 * back with to the bound activation and refreshes the shown colours. OnDisappearing stores the
 * whole activation on a background task and publishes FavoritesUpdatedEvent and
 * DevicesUpdatedEvent. Colours are kept on the activation as integers of GsmStateColorsEnum, and
 * the icon as an integer of GsmImageEnum plus its URI.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using Prism.AppModel;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

/// <summary>
/// Renames an Ultra IO and sets its on and off colours and its icon. The colour and icon pages go
/// back with their choice; the IO is stored when the page disappears, without an invalid name.
/// </summary>
internal partial class UltraCustomizeActionPageViewModel : BindableBase, IInitialize, INavigationAware, IPageLifecycleAware
{
    #region Services

    private readonly ITaskManager _taskManager;

    private readonly INavigationService _navigationService;

    private readonly IDatabaseService _databaseService;

    private readonly IEventAggregator _eventAggregator;

    #endregion

    #region Properties

    [PrismProperty] private string _title;

    [PrismProperty] private bool _isInitializing;

    [PrismProperty] private ActivationModel _selectedActivation;

    [PrismProperty] private bool _isActionNameValid;

    [PrismProperty] private Color _onStateColor;

    [PrismProperty] private Color _offStateColor;

    /// <summary>
    /// Last accepted name, restored over an invalid entry when the page disappears and refreshed
    /// after each save.
    /// </summary>
    private string _storedName;

    /// <summary>
    /// Which state the colour page was opened for.
    /// </summary>
    private bool _editingOnStateColor;

    #endregion

    public UltraCustomizeActionPageViewModel(
        ITaskManager taskManager,
        INavigationService navigationService,
        IDatabaseService databaseService,
        IEventAggregator eventAggregator)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;
        _databaseService = databaseService;
        _eventAggregator = eventAggregator;

        _isInitializing = true;
        _isActionNameValid = true;
    }

    public void Initialize(INavigationParameters parameters)
    {
        if (!parameters.ContainsKey(NavigationConstants.ActionStatusSelectedActionsNavigationModel))
        {
            return;
        }

        var activation = parameters.GetValue<List<ActivationModel>>(NavigationConstants.ActionStatusSelectedActionsNavigationModel)?.FirstOrDefault();

        if (activation is null)
        {
            return;
        }

        _storedName = activation.Name;

        _taskManager.InvokeOnMainThread(() =>
        {
            // Unlike the plain customise page, the title here is the name as stored, not
            // translated.
            Title = activation.Name;
            SelectedActivation = activation;
            ShowStateColors();
            IsInitializing = false;
        });
    }

    #region Commands

    [PrismTapLockCommand]
    private async Task EditIoCommandHandler()
    {
        var parameters = new NavigationParameters
        {
            { NavigationConstants.EditIoPageNavigationModel, SelectedActivation }
        };

        await _navigationService.NavigateAsync(NavigationConstants.EditIoIconPage, parameters);
    }

    [PrismTapLockCommand]
    private async Task EditIoOnStateColorCommandHandler() => await EditStateColor(true);

    [PrismTapLockCommand]
    private async Task EditIoOffStateColorCommandHandler() => await EditStateColor(false);

    #endregion

    private async Task EditStateColor(bool onState)
    {
        // Set before navigating, because the colour page only returns a colour and OnNavigatedTo
        // uses this flag to pick the state.
        _editingOnStateColor = onState;

        var parameters = new NavigationParameters
        {
            {
                NavigationConstants.EditIoColorPageNavigationModel,
                onState ? SelectedActivation.OnStateName : SelectedActivation.OffStateName
            }
        };

        await _navigationService.NavigateAsync(NavigationConstants.EditIoColorPage, parameters);
    }

    private void ShowStateColors()
    {
        // The stored integers are cast back to GsmStateColorsEnum for the mapper; for example, an
        // OffStateColor holding Red's value shows as Red's colour.
        OnStateColor = GsmStateColorToColorMapper.Map((GsmStateColorsEnum)SelectedActivation.OnStateColor);
        OffStateColor = GsmStateColorToColorMapper.Map((GsmStateColorsEnum)SelectedActivation.OffStateColor);

        // The mapped on and off icons are worked out from the colours and the icon and do not
        // notify, so the whole activation is announced again.
        RaisePropertyChanged(nameof(SelectedActivation));
    }

    /// <summary>
    /// The colour page goes back with a GsmStateColorsEnum, the icon page with a GsmImageEnum.
    /// </summary>
    public void OnNavigatedTo(INavigationParameters parameters)
    {
        if (SelectedActivation is null)
        {
            return;
        }

        // Both keys are checked on their own, so one return could update colour and icon together,
        // while the first navigation carries neither key and changes nothing. For example, when
        // the off swatch is tapped and Red is picked, OffStateColor becomes Red's value and the
        // swatches are redrawn.
        if (parameters.ContainsKey(NavigationConstants.EditIoColorPageNavigationModel))
        {
            var color = parameters.GetValue<GsmStateColorsEnum>(NavigationConstants.EditIoColorPageNavigationModel);

            if (_editingOnStateColor)
            {
                SelectedActivation.OnStateColor = (int)color;
            }
            else
            {
                SelectedActivation.OffStateColor = (int)color;
            }

            ShowStateColors();
        }

        if (parameters.ContainsKey(NavigationConstants.EditIoPageNavigationModel))
        {
            var image = parameters.GetValue<GsmImageEnum>(NavigationConstants.EditIoPageNavigationModel);

            // The numeric id and the URI are both set, so what is stored and what is shown agree.
            SelectedActivation.ButtonImageId = (int)image;
            SelectedActivation.IconUri = GsmActionImageMapper.Map(image);
            ShowStateColors();
        }
    }

    public void OnNavigatedFrom(INavigationParameters parameters)
    {
    }

    public void OnAppearing()
    {
    }

    public void OnDisappearing()
    {
        if (SelectedActivation is null)
        {
            return;
        }

        var activation = SelectedActivation;

        // An invalid name is replaced by the last accepted one before storing; colour and icon
        // edits are kept either way.
        if (!IsActionNameValid)
        {
            activation.Name = _storedName;
        }

        _storedName = activation.Name;

        // Stored on every exit whether or not anything changed; the events fire only after the
        // write.
        Task.Run(async () =>
        {
            await _databaseService.UpdateActivationAsync(activation);
            _eventAggregator.GetEvent<FavoritesUpdatedEvent>().Publish();
            _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
        });
    }
}
