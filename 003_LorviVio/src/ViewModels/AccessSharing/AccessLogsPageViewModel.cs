/*
 * Shows the access logs of one shared access for a chosen period, with an optional text search
 * over them. Initialize takes the share from the navigation parameters and starts LoadLogs on a
 * worker thread; each period change starts another load. LoadLogs fetches the logs and then, on
 * the main thread, fills missing user names, stores the full list in _logs and rebuilds
 * FilteredLogs via ApplySearch. The search and filter toggles only flip visibility flags, and the
 * bindable properties and commands come from the generator.
 */
using BoilerplateGenerator;
using EnumsNET;
using LorviVio.Enums.AccessSharing;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.ObjectModel;

namespace LorviVio.ViewModels.AccessSharing;

internal partial class AccessLogsPageViewModel : BindableBase, IInitialize
{
    private readonly ITaskManager _taskManager;
    private readonly IAccessSharingService _accessSharingService;

    /// <summary>
    /// True until the first load finishes, whatever its outcome.
    /// </summary>
    [PrismProperty]
    private bool _isInitializing;

    [PrismProperty]
    private string _deviceNameAndFilterSummary;

    [PrismProperty]
    private bool _isSearchVisible;

    [PrismProperty]
    private string _searchText;

    [PrismProperty]
    private bool _isFilterVisible;

    /// <summary>
    /// Names are language keys; the filter list translates them.
    /// </summary>
    [PrismProperty]
    private ObservableCollection<DropdownModel> _filterDateList;

    [PrismProperty]
    private DropdownModel _selectedFilter;

    [PrismProperty]
    private bool _isLogsLoading;

    [PrismProperty]
    private ObservableCollection<AccessLogModel> _filteredLogs;

    /// <summary>
    /// Set only from the AccessLogsPageNavigationModel parameter; LoadLogs reads its Guid, device
    /// name and users.
    /// </summary>
    private SharedAccessModel _sharedAccess;

    /// <summary>
    /// The full, unsearched result of the last load; ApplySearch always filters from this list.
    /// </summary>
    private List<AccessLogModel> _logs;

    public AccessLogsPageViewModel(ITaskManager taskManager,
        IAccessSharingService accessSharingService)
    {
        _taskManager = taskManager;
        _accessSharingService = accessSharingService;

        // Backing fields are set directly because no view is bound yet, so no change notifications
        // are needed.
        _isInitializing = true;
        _searchText = "";
        // One entry per period in enum declaration order; Name holds each value's Description text
        // via EnumsNET and Value holds the enum itself.
        _filterDateList = new ObservableCollection<DropdownModel>(Enum.GetValues<AccessLogsPeriodSelectionEnum>().Select(period => new DropdownModel
        {
            Name = period.AsString(EnumFormat.Description),
            Value = period
        }));
        // The first period is the default, so the first load has a filter without any user choice.
        _selectedFilter = _filterDateList.First();
        _filteredLogs = new ObservableCollection<AccessLogModel>();
        _logs = new List<AccessLogModel>();
    }

    public void Initialize(INavigationParameters parameters)
    {
        if (parameters.ContainsKey("AccessLogsPageNavigationModel"))
        {
            _sharedAccess = parameters.GetValue<AccessLogsPageNavigationModel>("AccessLogsPageNavigationModel").SharedAccess;
        }

        // Run on a worker thread so navigation is not held up by the request.
        Task.Run(LoadLogs);
    }

    /// <summary>
    /// Logs of the selected period. A log without a user name takes the name the share gives its
    /// requesting number.
    /// </summary>
    private async Task LoadLogs()
    {
        _taskManager.InvokeOnMainThread(() => IsLogsLoading = true);

        // Read off the main thread before the request, so a selection made during the request
        // applies only to the next load.
        AccessLogsPeriodSelectionEnum period = (AccessLogsPeriodSelectionEnum)_selectedFilter.Value;
        // A null result becomes an empty list, so the page then shows no logs instead of failing.
        List<AccessLogModel> logs = await _accessSharingService.GetAccessLogs(_sharedAccess.Guid, period) ?? new List<AccessLogModel>();

        // The list and every bound property are changed on the main thread, since the view reads
        // them.
        _taskManager.InvokeOnMainThread(() =>
        {
            foreach (AccessLogModel log in logs.Where(log => string.IsNullOrEmpty(log.Username)))
            {
                // A log is matched to the share's user with the same number as its requesting
                // number; with no match the name stays null.
                log.Username = _sharedAccess.Users?.FirstOrDefault(user => user.User?.Number == log.RequestingNumber)?.Name;
            }

            _logs = logs;
            // Gives the device name followed by the translated period name in brackets.
            DeviceNameAndFilterSummary = $"{_sharedAccess.DeviceName} ({LanguageHelpers.Translate(_selectedFilter.Name)})";
            ApplySearch();
            IsLogsLoading = false;
            IsInitializing = false;
        });
    }

    private void ApplySearch()
    {
        // A log is kept when its user name, requesting number or trigger name contains the search
        // text, ignoring case by current culture; e.g. "ab" matches the name "Abby", and null
        // fields never match.
        FilteredLogs = new ObservableCollection<AccessLogModel>(string.IsNullOrEmpty(SearchText)
            ? _logs
            : _logs.Where(log => new[] { log.Username, log.RequestingNumber, log.TriggerName }
                .Any(text => text?.Contains(SearchText, StringComparison.CurrentCultureIgnoreCase) == true)));
    }

    [PrismCommand]
    private void SearchLogTappedCommandHandler()
    {
        // Opening the search always closes the filter, so only one of the two is shown.
        IsFilterVisible = false;
        IsSearchVisible = !IsSearchVisible;

        // Closing the search shows every log again.
        if (!IsSearchVisible && !string.IsNullOrEmpty(SearchText))
        {
            SearchText = "";
            ApplySearch();
        }
    }

    [PrismCommand]
    private void SearchTextChangedCommandHandler()
    {
        // Reapplies the search over the cached list without reloading from the server.
        ApplySearch();
    }

    [PrismCommand]
    private void FilterTappedCommandHandler()
    {
        IsFilterVisible = !IsFilterVisible;
    }

    [PrismCommand]
    private void DismissFilterOverlayCommandHandler()
    {
        IsFilterVisible = false;
    }

    [PrismCommand]
    private void FilterSelectionChangedCommandHandler()
    {
        // The overlay closes on every change, even when the selection has been cleared.
        IsFilterVisible = false;

        if (SelectedFilter is null)
        {
            return;
        }

        // Each selection starts a new load for the newly chosen period.
        Task.Run(LoadLogs);
    }
}
