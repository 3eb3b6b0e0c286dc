using BoilerplateGenerator;
using LorviVio.Enums.AccessSharing;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Navigation;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;

namespace LorviVio.ViewModels.AccessSharing;

/// <summary>
/// Builds one weekly time window collection. Windows are stored on the days of the epoch week
/// (1 Jan 1970 is the Thursday, see DayOfWeekAtEpochEnum), chosen in local time and kept in UTC.
/// </summary>
internal partial class TimeWindowConfigurationPageViewModel : BindableBase, IInitialize
{
    private readonly ITaskManager _taskManager;
    private readonly INavigationService _navigationService;

    private static readonly DateTime EpochWeekStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);

    [PrismProperty]
    private bool _isInitializing;

    [PrismProperty]
    private ObservableCollection<ChipModel> _selectableStartDays;

    /// <summary>
    /// One chip, or the chips of a filter group, as the chip group hands its selection over.
    /// </summary>
    [PrismProperty]
    private object _selectedStartDays;

    [PrismProperty]
    private ObservableCollection<ChipModel> _selectableEndDays;

    [PrismProperty]
    private object _selectedEndDay;

    [PrismProperty]
    private bool _showEndDays;

    [PrismProperty]
    private TimeSpan _selectedStartTime;

    [PrismProperty]
    private TimeSpan _selectedEndTime;

    private bool _isEditing;

    private TimeWindowCollection _timeWindowCollection;

    public TimeWindowConfigurationPageViewModel(ITaskManager taskManager,
        INavigationService navigationService)
    {
        _taskManager = taskManager;
        _navigationService = navigationService;

        _isInitializing = true;
        _selectableStartDays = new ObservableCollection<ChipModel>();
        _selectableEndDays = new ObservableCollection<ChipModel>();
        _selectedStartTime = new TimeSpan(8, 0, 0);
        _selectedEndTime = new TimeSpan(17, 0, 0);
    }

    /// <summary>
    /// The page binds the tap lock of DoneTappedCommand under this name.
    /// </summary>
    public TapLock DoneTapLock => DoneTappedCommandTapLock;

    public void Initialize(INavigationParameters parameters)
    {
        if (parameters.ContainsKey("TimeWindowNavigationModel"))
        {
            TimeWindowNavigationModel navigationModel = parameters.GetValue<TimeWindowNavigationModel>("TimeWindowNavigationModel");
            _isEditing = navigationModel.IsEditing;
            _timeWindowCollection = navigationModel.TimeWindowCollection;
        }

        // Monday first, as a week is shown.
        List<ChipModel> startDays = new[]
        {
            DayOfWeekAtEpochEnum.Monday, DayOfWeekAtEpochEnum.Tuesday, DayOfWeekAtEpochEnum.Wednesday, DayOfWeekAtEpochEnum.Thursday,
            DayOfWeekAtEpochEnum.Friday, DayOfWeekAtEpochEnum.Saturday, DayOfWeekAtEpochEnum.Sunday
        }.Select(day => new ChipModel
        {
            DayOfWeekEnum = day,
            Text = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(EpochDate(day).DayOfWeek)
        }).ToList();
        List<ChipModel> endDays = startDays.Select(chip => new ChipModel { DayOfWeekEnum = chip.DayOfWeekEnum, Text = chip.Text }).ToList();

        _taskManager.InvokeOnMainThread(() =>
        {
            SelectableStartDays = new ObservableCollection<ChipModel>(startDays);
            SelectableEndDays = new ObservableCollection<ChipModel>(endDays);

            List<TimeWindowModel> timeWindows = _timeWindowCollection?.TimeWindows ?? new List<TimeWindowModel>();

            if (_isEditing && timeWindows.Any())
            {
                DateTime firstStart = timeWindows.First().StartTimeUtc.ToLocalTime();
                DateTime firstEnd = timeWindows.First().EndTimeUtc.ToLocalTime();
                List<ChipModel> selectedStartDays = startDays.Where(chip => timeWindows.Any(window => window.StartTimeUtc.ToLocalTime().DayOfWeek == EpochDate(chip.DayOfWeekEnum).DayOfWeek)).ToList();

                SelectedStartDays = selectedStartDays.Count == 1 ? selectedStartDays[0] : new ObservableCollection<object>(selectedStartDays);
                SelectedStartTime = firstStart.TimeOfDay;
                SelectedEndTime = firstEnd.TimeOfDay;
                ShowEndDays = selectedStartDays.Count == 1;

                if (ShowEndDays && firstEnd.DayOfWeek != firstStart.DayOfWeek)
                {
                    SelectedEndDay = endDays.FirstOrDefault(chip => EpochDate(chip.DayOfWeekEnum).DayOfWeek == firstEnd.DayOfWeek);
                }
            }

            IsInitializing = false;
        });
    }

    /// <summary>
    /// A different end day can be chosen only when the window starts on a single day.
    /// </summary>
    [PrismCommand]
    private void StartDayClickedCommandHandler()
    {
        ShowEndDays = SelectedChips(SelectedStartDays).Count == 1;

        if (!ShowEndDays)
        {
            SelectedEndDay = null;
        }
    }

    /// <summary>
    /// The end-day group can be cleared, but it keeps only the last chip tapped.
    /// </summary>
    [PrismCommand]
    private void EndDayClickedCommandHandler()
    {
        if (SelectedEndDay is IList endDays)
        {
            SelectedEndDay = endDays.Count > 0 ? endDays[endDays.Count - 1] : null;
        }
    }

    /// <summary>
    /// Each start day gives one window from the start time to the end time. A window that would
    /// end at or before its start runs into the next day, or with an end day into the next week.
    /// </summary>
    [PrismTapLockCommand]
    private async Task DoneTappedCommandHandler()
    {
        List<ChipModel> startDays = SelectedChips(SelectedStartDays);

        if (!startDays.Any())
        {
            return;
        }

        ChipModel endDay = ShowEndDays ? SelectedChips(SelectedEndDay).FirstOrDefault() : null;

        List<TimeWindowModel> timeWindows = startDays.Select(startDay =>
        {
            DateTime start = EpochDate(startDay.DayOfWeekEnum).Add(SelectedStartTime);
            DateTime end = EpochDate(endDay?.DayOfWeekEnum ?? startDay.DayOfWeekEnum).Add(SelectedEndTime);

            if (end <= start)
            {
                end = end.AddDays(endDay is null ? 1 : 7);
            }

            return new TimeWindowModel
            {
                StartTimeUtc = start.ToUniversalTime(),
                EndTimeUtc = end.ToUniversalTime()
            };
        }).ToList();

        NavigationParameters navigationParameters = new NavigationParameters
        {
            {
                "TimeWindowNavigationModel",
                new TimeWindowNavigationModel
                {
                    IsEditing = _isEditing,
                    TimeWindowCollection = new TimeWindowCollection
                    {
                        Guid = _timeWindowCollection?.Guid ?? Guid.NewGuid(),
                        IsInverted = _timeWindowCollection?.IsInverted ?? false,
                        LastModifiedDateUtc = DateTime.Now.ToUniversalTime(),
                        TimeWindows = timeWindows
                    }
                }
            }
        };

        await _navigationService.GoBackAsync(navigationParameters);
    }

    private static DateTime EpochDate(DayOfWeekAtEpochEnum day)
    {
        return EpochWeekStart.AddDays((int)day - 1);
    }

    private static List<ChipModel> SelectedChips(object selection)
    {
        return selection switch
        {
            ChipModel chip => new List<ChipModel> { chip },
            IEnumerable chips => chips.OfType<ChipModel>().ToList(),
            _ => new List<ChipModel>()
        };
    }
}
