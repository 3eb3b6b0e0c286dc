/*
 * View model for a page where the user picks one or more device actions, then either passes them
 * forward or returns them to the previous page. Initialize loads settings and activations on a
 * background task, adjusts gate and door icons, and filters the list from navigation flags. It
 * then either hides or pre-marks actions that were already chosen, and publishes the list and
 * layout template on the main thread. An action is selected when its State is Success.
 * SelectedActionCount and IsAllSelected are kept in step by the tap, select-all and done commands,
 * which all work over the full _deviceActions list, while FilteredDeviceActions is only what the
 * view shows.
 */
#region

using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using BoilerplateGenerator;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Services;
using Prism.Mvvm;
using Prism.Navigation;
using Syncfusion.Maui.ListView;

#endregion

namespace LorviVio.ViewModels.SelectionPages;

internal partial class ActionStatusSelectionPageViewModel(IDatabaseService database,
    ITaskManager taskManager,
    INavigationService navigationService,
    IActivationService activationService,
    ICustomToastService toastService) : BindableBase, IInitialize
{
    private IDatabaseService database = database;
    private ITaskManager taskManager = taskManager;
    private INavigationService navigationService = navigationService;
    private IActivationService activationService = activationService;
    private ICustomToastService toastService = toastService;


    /// <summary>
    /// Starts true so the view shows its loading state until the main-thread step at the end of
    /// Initialize sets it false.
    /// </summary>
    private bool _isInitializing = true;

    private ObservableCollection<ActivationModel> _filteredDeviceActions = [];

    private bool _isAllSelected;

    private int _selectedActionCount;

    private SettingsModel _settings;

    private ActionStatusFrameLayoutEnum _actionStatusFrameLayoutSetting;

    private string _searchText = "";

    private bool _isSingleSelect;

    /// <summary>
    /// The full list after filtering. FilteredDeviceActions holds the same instances, so a State
    /// change made through either list shows in both.
    /// </summary>
    private List<ActivationModel>? _deviceActions = [];

    private ControlTemplate _actionStatusFrameLayoutControlTemplate = new();

    /// <summary>
    /// Set from the navigation model; DoneTappedCommandHandler uses it to choose between navigating
    /// to _passOnSelectionTargetUri and going back.
    /// </summary>
    private ActionStatusSelectionPageModeEnum _pageMode;
    private string? _passOnSelectionTargetUri;


    #region Public Event Handlers

    /// <summary>
    /// Returns at once while the loading runs on a thread-pool task; without the navigation-model
    /// key nothing loads and IsInitializing stays true.
    /// </summary>
    public void Initialize(INavigationParameters parameters)
    {
        Task.Run(async () =>
        {
            if (parameters.ContainsKey("ActionStatusSelectionPageNavigationModel"))
            {
                ActionStatusSelectionNavigationModel actionStatusSelectionNavigationModel =
                    parameters.GetValue<ActionStatusSelectionNavigationModel>(
                        "ActionStatusSelectionPageNavigationModel");

                _pageMode = actionStatusSelectionNavigationModel.PageMode;
                _passOnSelectionTargetUri = actionStatusSelectionNavigationModel.PassOnSelectionTargetUri;
                IsSingleSelect = actionStatusSelectionNavigationModel.IsSingleSelect;


                _settings = await database.GetSettingsAsync();
                var actions = await activationService.GetActivations(actionStatusSelectionNavigationModel
                    .DeviceGuid);


                // With no activations the page goes back on the main thread and returns before any
                // list is published.
                if (!actions.Any())
                {
                    taskManager.InvokeOnMainThread(() => { navigationService.GoBackAsync(); });
                    return;
                }

                // The first action alone decides whether the GSM-only filters below apply to the
                // whole list.
                bool isGsmDevice = actions.FirstOrDefault()?.ProductType == ProductsEnum.GSM;

                // Only gate and door status actions get a new icon, built from their IO state
                // description, type and current icon; the same instances are changed and returned.
                actions = actions
                    .Select(action =>
                    {
                        if (action.Type is GsmActionTypeEnum.GateStatus or GsmActionTypeEnum.DoorStatus)
                            action.IconUri = GsmGateStatusImageMapper.Map(action.IoStateDescription, action.Type,
                                action.IconUri);

                        return action;
                    })
                    .ToList();

                // For GSM devices, both flags remove gate status, door status and Status actions,
                // HideStatuses alone removes gate and door status, and HideInputs alone removes
                // Status. Other devices skip these filters.
                if (isGsmDevice && actionStatusSelectionNavigationModel.HideStatuses &&
                    actionStatusSelectionNavigationModel.HideInputs)
                {
                    actions = actions
                        .Where(a => a.Type is not GsmActionTypeEnum.GateStatus
                                                   and not GsmActionTypeEnum.DoorStatus
                                                   and not GsmActionTypeEnum.Status)
                        .ToList();
                }
                else if (isGsmDevice && actionStatusSelectionNavigationModel.HideStatuses)
                {
                    actions = actions
                        .Where(a => a.Type is not GsmActionTypeEnum.GateStatus
                                             and not GsmActionTypeEnum.DoorStatus)
                        .ToList();
                }
                else if (isGsmDevice && actionStatusSelectionNavigationModel.HideInputs)
                {
                    actions = actions
                        .Where(a => a.Type is not GsmActionTypeEnum.Status)
                        .ToList();
                }

                List<ActivationModel> alreadySelectedActions =
                    actionStatusSelectionNavigationModel.AlreadySelectedActions;


                // An action is dropped when any already-chosen entry matches it on all three of
                // OperatorGuid, TriggerId and IoNumber.
                if (actionStatusSelectionNavigationModel.HideAlreadySelectedActions && alreadySelectedActions !=
                    null &&
                    alreadySelectedActions.Count > 0)
                {
                    actions = actions
                        .Where(x => !alreadySelectedActions.Any(selectedAction =>
                            selectedAction.OperatorGuid == x.OperatorGuid &&
                            selectedAction.TriggerId == x.TriggerId &&
                            selectedAction.IoNumber == x.IoNumber))
                        .ToList();
                }
                else if (alreadySelectedActions is { Count: > 0 } && !actionStatusSelectionNavigationModel
                             .HideAlreadySelectedActions)
                {
                    // Pre-selecting already selected actions (if available)
                    foreach (ActivationModel selectedActivationModel in alreadySelectedActions.Select(selectedAction =>
                                     actions!.FirstOrDefault(x => isGsmDevice
                                         ? x.IoNumber == selectedAction.IoNumber
                                         : x.TriggerId == selectedAction.TriggerId))
                                 .OfType<ActivationModel>())
                    {
                        // Each chosen entry is matched to the first action with the same IoNumber
                        // on GSM devices or the same TriggerId otherwise. Entries with no match
                        // are dropped by OfType, and each match is marked Success and counted.
                        selectedActivationModel.State = ActionFrameState.Success;
                        SelectedActionCount++;
                    }

                    // Uses the number of entries handed in: with 2 entries and 2 remaining actions
                    // the select-all state starts on.
                    IsAllSelected = alreadySelectedActions.Count == actions!.Count;
                }


                // Bound properties and application resources are set on the main thread, after all
                // background filtering is done.
                taskManager.InvokeOnMainThread(() =>
                {
                    _deviceActions = actions;
                    FilteredDeviceActions = new ObservableCollection<ActivationModel>(actions!);

                    // Settings based loading
                    ActionStatusFrameLayoutSetting = _settings.SelectedActionStatusFrameLayout;
                    // Compact uses the compact template resource and any other setting uses the
                    // comfortable one; both keys are looked up in the application's resources and
                    // cast.
                    ActionStatusFrameLayoutControlTemplate = ActionStatusFrameLayoutSetting ==
                                                             ActionStatusFrameLayoutEnum.Compact
                        ? (ControlTemplate)Application.Current!.Resources[
                            "ActionStatusFrameCompactLayout"]
                        : (ControlTemplate)Application.Current!.Resources[
                            "ActionStatusFrameComfortableLayout"];

                    IsInitializing = false;
                });
            }
        });
    }

    #endregion


    #region Commands

    [PrismCommand]
    private void ActionTappedCommandHandler(ItemTappedEventArgs tappedItem)
    {
        object item = tappedItem.DataItem;
        // Taps on anything other than an ActivationModel are ignored.
        if (item is not ActivationModel action)
            return;


        taskManager.InvokeOnMainThread(() =>
        {
            // In single-select mode only the item just tapped is selected and passed on.
            if (IsSingleSelect)
            {
                // Clearing every State first means a tap in single-select mode always ends with
                // exactly that item selected. For example, tapping an item already in Success
                // resets it to Idle here, and the switch then sets it back to Success with a count
                // of 1.
                _deviceActions.ForEach(x => x.State = ActionFrameState.Idle);
                SelectedActionCount = 0;
            }

            // States other than Idle and Success are left unchanged and not counted.
            switch (action.State)
            {
                case ActionFrameState.Idle:
                    action.State = ActionFrameState.Success;
                    SelectedActionCount++;
                    break;
                case ActionFrameState.Success:
                    action.State = ActionFrameState.Idle;
                    SelectedActionCount--;
                    break;
            }


            // Compared against the full list, not the filtered one, so a search does not change
            // the select-all state.
            IsAllSelected = _selectedActionCount == _deviceActions.Count;

            // In single-select mode the tap finishes the page straight away.
            if (IsSingleSelect)
                DoneTappedCommandHandler();
        });
    }

    [PrismCommand]
    private void DoneTappedCommandHandler()
    {
        // Taken from the full list, so selections hidden by the current search are still passed
        // on.
        List<ActivationModel> selectedActions = _deviceActions
            .Where(x => x.State == ActionFrameState.Success)
            .ToList();

        // With nothing selected the user gets a short toast and stays on the page.
        if (selectedActions.Count == 0)
        {
            toastService.Short(LanguageResource.NoActionsSelected);
            return;
        }


        NavigationParameters navigationParameters = new()
        {
            { "ActionStatusSelectedActionsNavigationModel", selectedActions }
        };


        taskManager.InvokeOnMainThread(async void () =>
        {
            // The same parameters go forward to the target URI or back to the caller. Any other
            // mode does nothing.
            switch (_pageMode)
            {
                case ActionStatusSelectionPageModeEnum.PassOnSelection:
                    await navigationService.NavigateAsync(_passOnSelectionTargetUri, navigationParameters);
                    break;
                case ActionStatusSelectionPageModeEnum.ReturnSelection:
                    await navigationService.GoBackAsync(navigationParameters);
                    break;
            }
        });
    }

    [PrismCommand]
    private void SelectAllCommandHandler()
    {
        // An empty list leaves the selection state untouched.
        if (_deviceActions.Count == 0)
            return;


        // Clear search text
        SearchText = "";

        // Either branch sets the State of every action and rebuilds the shown list from the full
        // list. Items hidden by a search reappear, matching the search text cleared above.
        if (IsAllSelected)
        {
            // Deselect all actions
            FilteredDeviceActions = new ObservableCollection<ActivationModel>(
                _deviceActions.Select(action =>
                {
                    action.State = ActionFrameState.Idle;
                    return action;
                }));

            IsAllSelected = false;
            SelectedActionCount = 0;
        }
        else
        {
            // Select all actions
            FilteredDeviceActions = new ObservableCollection<ActivationModel>(
                _deviceActions.Select(action =>
                {
                    action.State = ActionFrameState.Success;
                    return action;
                }));

            IsAllSelected = true;
            SelectedActionCount = _deviceActions.Count;
        }
    }

    [PrismCommand]
    private void SearchTextChangedCommandHandler()
    {
        // An empty or null search shows the full list.
        if (string.IsNullOrEmpty(SearchText))
            FilteredDeviceActions = new ObservableCollection<ActivationModel>(_deviceActions ?? []);

        // string.Contains is an ordinal, case-sensitive match on Name, so "gate" does not find
        // "Gate 1"; a null full list gives an empty result.
        IEnumerable<ActivationModel> filteredActions = _deviceActions?.Where(action =>
            action.Name.Contains(SearchText)) ?? [];

        FilteredDeviceActions = new ObservableCollection<ActivationModel>(filteredActions);
    }

    #endregion


    #region Properties

    /// <summary>
    /// Each property below raises a change notification through SetProperty only when the new value
    /// differs from the stored one.
    /// </summary>
    public bool IsInitializing
    {
        get => _isInitializing;
        set => SetProperty(ref _isInitializing, value);
    }

    public ObservableCollection<ActivationModel> FilteredDeviceActions
    {
        get => _filteredDeviceActions;
        set => SetProperty(ref _filteredDeviceActions, value);
    }

    public bool IsAllSelected
    {
        get => _isAllSelected;
        set => SetProperty(ref _isAllSelected, value);
    }

    public int SelectedActionCount
    {
        get => _selectedActionCount;
        set => SetProperty(ref _selectedActionCount, value);
    }

    public ActionStatusFrameLayoutEnum ActionStatusFrameLayoutSetting
    {
        get => _actionStatusFrameLayoutSetting;
        set => SetProperty(ref _actionStatusFrameLayoutSetting, value);
    }

    public string SearchText
    {
        get => _searchText;
        set => SetProperty(ref _searchText, value);
    }

    /// <summary>
    /// Set from the navigation model; when true, a tap clears other selections and finishes the
    /// page at once.
    /// </summary>
    public bool IsSingleSelect
    {
        get => _isSingleSelect;
        set => SetProperty(ref _isSingleSelect, value);
    }

    public ControlTemplate ActionStatusFrameLayoutControlTemplate
    {
        get => _actionStatusFrameLayoutControlTemplate;
        set => SetProperty(ref _actionStatusFrameLayoutControlTemplate, value);
    }

    #endregion
}
