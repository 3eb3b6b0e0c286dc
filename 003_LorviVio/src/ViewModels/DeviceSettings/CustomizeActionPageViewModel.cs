/*
 * Edits the name and icon colour of a single smart action passed in from a selection page as a
 * list, of which only the first item is used. Initialize keeps the untranslated name as the
 * fallback, then on the main thread shows a translated title and binds the activation. Each colour
 * command swaps the activation's icon for the same icon in that colour. OnDisappearing restores
 * the fallback name if the entry is flagged invalid, stores the whole activation on a background
 * task, and publishes FavoritesUpdatedEvent and DevicesUpdatedEvent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BoilerplateGenerator;
using LorviVio.Constants;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using Prism.AppModel;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;

namespace LorviVio.ViewModels.DeviceSettings;

/// <summary>
/// Renames a smart action and recolours its icon; the action comes from the selection page. The
/// changes are stored when the page disappears; an invalid name is not stored.
/// </summary>
internal partial class CustomizeActionPageViewModel : BindableBase, IInitialize, IPageLifecycleAware
{
    #region Services

    private readonly ITaskManager _taskManager;

    private readonly IDatabaseService _databaseService;

    private readonly IEventAggregator _eventAggregator;

    #endregion

    #region Properties

    [PrismProperty] private string _title;

    [PrismProperty] private bool _isInitializing;

    [PrismProperty] private ActivationModel _selectedActivation;

    /// <summary>
    /// Starts true so the name is accepted until the entry reports otherwise; OnDisappearing reads
    /// it to decide whether to keep the typed name.
    /// </summary>
    [PrismProperty] private bool _isActionNameValid;

    [PrismProperty] private Color _colorOption1;

    [PrismProperty] private Color _colorOption2;

    [PrismProperty] private Color _colorOption3;

    [PrismProperty] private Color _colorOption4;

    [PrismProperty] private Color _colorOption5;

    [PrismProperty] private Color _colorOption6;

    /// <summary>
    /// Last name known to be good: set from the incoming action and after each save, and written
    /// back over an invalid entry.
    /// </summary>
    private string _storedName;

    #endregion

    public CustomizeActionPageViewModel(
        ITaskManager taskManager,
        IDatabaseService databaseService,
        IEventAggregator eventAggregator)
    {
        _taskManager = taskManager;
        _databaseService = databaseService;
        _eventAggregator = eventAggregator;

        _isInitializing = true;
        _isActionNameValid = true;
        // The six swatches map, in order, to Green, Pink, Orange, Teal, Purple and Blue, the same
        // colours the six commands below apply.
        _colorOption1 = CustomIconColorToColorMapper.Map(CustomIconColor.Green);
        _colorOption2 = CustomIconColorToColorMapper.Map(CustomIconColor.Pink);
        _colorOption3 = CustomIconColorToColorMapper.Map(CustomIconColor.Orange);
        _colorOption4 = CustomIconColorToColorMapper.Map(CustomIconColor.Teal);
        _colorOption5 = CustomIconColorToColorMapper.Map(CustomIconColor.Purple);
        _colorOption6 = CustomIconColorToColorMapper.Map(CustomIconColor.Blue);
    }

    public void Initialize(INavigationParameters parameters)
    {
        if (!parameters.ContainsKey(NavigationConstants.ActionStatusSelectedActionsNavigationModel))
        {
            return;
        }

        // An empty list gives null from FirstOrDefault, so the page stays in its initializing
        // state.
        var activation = parameters.GetValue<List<ActivationModel>>(NavigationConstants.ActionStatusSelectedActionsNavigationModel)?.FirstOrDefault();

        if (activation is null)
        {
            return;
        }

        _storedName = activation.Name;

        _taskManager.InvokeOnMainThread(() =>
        {
            Title = LanguageHelpers.Translate(activation.Name);
            SelectedActivation = activation;
            IsInitializing = false;
        });
    }

    #region Commands

    [PrismCommand]
    private void GreenSelectedCommandHandler() => SetIconColor(CustomIconColor.Green);

    [PrismCommand]
    private void PinkSelectedCommandHandler() => SetIconColor(CustomIconColor.Pink);

    [PrismCommand]
    private void OrangeSelectedCommandHandler() => SetIconColor(CustomIconColor.Orange);

    [PrismCommand]
    private void TealSelectedCommandHandler() => SetIconColor(CustomIconColor.Teal);

    [PrismCommand]
    private void PurpleSelectedCommandHandler() => SetIconColor(CustomIconColor.Purple);

    [PrismCommand]
    private void BlueSelectedCommandHandler() => SetIconColor(CustomIconColor.Blue);

    #endregion

    /// <summary>
    /// Setting IconUri also sets MappedIconUri, so the preview follows.
    /// </summary>
    private void SetIconColor(CustomIconColor color)
    {
        if (SelectedActivation?.IconUri is null)
        {
            return;
        }

        // The mapper gets the current URI as well as the colour, so the chosen colour is applied
        // to the icon the action already has.
        SelectedActivation.IconUri = ColorIconMapper.GetIcon(color, SelectedActivation.IconUri);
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

        if (!IsActionNameValid)
        {
            // For example, with stored name Gate and the entry cleared and marked invalid, Gate is
            // put back before saving.
            activation.Name = _storedName;
        }

        _storedName = activation.Name;

        // The activation is stored on every exit, changed or not; the events are published only
        // after the write completes.
        Task.Run(async () =>
        {
            await _databaseService.UpdateActivationAsync(activation);
            _eventAggregator.GetEvent<FavoritesUpdatedEvent>().Publish();
            _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
        });
    }
}
