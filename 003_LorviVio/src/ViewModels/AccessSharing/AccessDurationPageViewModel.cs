/*
 * Lets the user choose how long and how often shared access is allowed, and manages the list of
 * time-window collections attached to it. Initialize reads the incoming access settings off the
 * calling thread, then fills every bound property on the main thread and clears IsInitializing.
 * While that flag is set, the check-changed command leaves the times alone. Time-window
 * collections are created or edited on TimeWindowConfigurationPage and merged back in
 * OnNavigatedTo. The Done command sends the collected settings back, with start and end converted
 * to UTC.
 */
using BoilerplateGenerator;
using EnumsNET;
using Microsoft.Maui.Controls;
using LorviVio.Enums.AccessSharing;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Navigation;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Syncfusion.Maui.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace LorviVio.ViewModels.AccessSharing;

internal partial class AccessDurationPageViewModel : BindableBase, IInitialize, INavigationAware
{
	private readonly ITaskManager _taskManager;
	private readonly INavigationService _navigationService;
	private readonly IAlertService _alertService;

	/// <summary>
	/// The configure command blocks navigation only once the count is strictly greater than this
	/// value.
	/// </summary>
	private const int MaximumAllowedTimeWindowCollections = 21;

	[PrismProperty]
	private bool _isInitializing;

	[PrismProperty]
	private ObservableCollection<DropdownModel> _availableAccessTypes;

	[PrismProperty]
	private DropdownModel _selectedAccessType;

	[PrismProperty]
	private ObservableCollection<int> _selectableTriggerCounts;

	[PrismProperty]
	private DateTime _selectedStartTime;

	[PrismProperty]
	private DateTime _selectedEndTime;

	/// <summary>
	/// These hold the local times loaded in Initialize, or DateTime.MinValue when none were passed;
	/// the check-changed handler keeps custom times only when both are set.
	/// </summary>
	private DateTime _previouslySelectedStartTime;

	private DateTime _previouslySelectedEndTime;

	[PrismProperty]
	private int _actionCount;

	[PrismProperty]
	private bool _twentyFourHoursChecked;

	[PrismProperty]
	private bool _fortyEightHoursChecked;

	[PrismProperty]
	private bool _customChecked;

	[PrismProperty]
	private ObservableCollection<TimeWindowCollection> _timeWindowCollections;

	[PrismProperty]
	private bool _showTimeWindowCollections;

	public AccessDurationPageViewModel(ITaskManager taskManager,
		INavigationService navigationService,
		IAlertService alertService)
	{
		_taskManager = taskManager;
		_navigationService = navigationService;
		_alertService = alertService;

		// Stays true until Initialize finishes on the main thread, so setting the duration flags
		// there does not make the check-changed handler reset the loaded times.
		_isInitializing = true;
		_availableAccessTypes = new();
		_selectedAccessType = new();
		// Offers trigger counts 1 through 100.
		_selectableTriggerCounts = new(Enumerable.Range(1, 100));
		_selectedStartTime = DateTime.Now;
		_selectedEndTime = DateTime.Now;
		_actionCount = 2;
		_timeWindowCollections = new();

		// Backs the tap lock used by the Done command.
		_doneTappedCommandTapLock = new();
	}

	public void Initialize(INavigationParameters parameters)
	{
		// Reading the parameters and building the dropdown run on a worker thread; every bound
		// property is set inside InvokeOnMainThread.
		Task.Run(async () =>
		{
			// With no incoming model, the default is a trigger-count access with 2 actions and a
			// window from now to one day later.
			var accessDurationNavigationModel = parameters.ContainsKey(nameof(AccessDurationNavigationModel))
						? parameters.GetValue<AccessDurationNavigationModel>(nameof(AccessDurationNavigationModel))
						: new()
						{
							AccessTypeModel = new()
							{
								AccessType = AccessTypeEnum.TriggerCount,
								ActionCount = 2,
								DeviceType = ShareDeviceTypeEnum.Smart,
								EndTimeUtc = DateTime.Now.AddDays(1),
								StartTimeUtc = DateTime.Now,
								TimeWindowCollections = new List<TimeWindowCollection>(),
								TimeWindowsEdited = false
							}
						};
			var access = accessDurationNavigationModel.AccessTypeModel;
			var accessTypes = ConfigureDropDown();

			_taskManager.InvokeOnMainThread(() =>
			{
				AvailableAccessTypes = new ObservableCollection<DropdownModel>(accessTypes);

				// Yields null when no dropdown entry matches, for example an access type with
				// numeric value 0, which ConfigureDropDown leaves out.
				SelectedAccessType = accessTypes.FirstOrDefault(x => (AccessTypeEnum?)x.Value == access.AccessType);
				ActionCount = access.ActionCount ?? 2;
				SelectedStartTime = access.StartTimeUtc?.ToLocalTime() ?? DateTime.Now;
				SelectedEndTime = access.EndTimeUtc?.ToLocalTime() ?? DateTime.Now.AddDays(1);
				// DateTime.MinValue marks a missing time, which lets the check-changed handler
				// reset the window later.
				_previouslySelectedStartTime = access.StartTimeUtc?.ToLocalTime() ?? DateTime.MinValue;
				_previouslySelectedEndTime = access.EndTimeUtc?.ToLocalTime() ?? DateTime.MinValue;

				if (access.TimeWindowCollections is not null)
				{
					TimeWindowCollections = new ObservableCollection<TimeWindowCollection>(access.TimeWindowCollections);
				}

				// Rounding to four decimals absorbs the tiny gap between the two DateTime.Now
				// calls in the default model, so 24.0000001 hours becomes 24 and checks the
				// 24-hour option; any other span checks Custom.
				var hourDifference = Math.Round(_selectedEndTime.Subtract(_selectedStartTime).TotalHours, 4);

				switch (hourDifference)
				{
					case 24:
						TwentyFourHoursChecked = true;
						break;
					case 48:
						FortyEightHoursChecked = true;
						break;
					default:
						CustomChecked = true;
						break;
				}

				ShowTimeWindowCollections = _timeWindowCollections.Any();
				IsInitializing = false;
			});
		});
	}

	public void OnNavigatedFrom(INavigationParameters parameters)
	{

	}

	public void OnNavigatedTo(INavigationParameters parameters)
	{
		// Only a return from the time-window page carries this parameter, so all other arrivals
		// are ignored.
		if (!parameters.ContainsKey(nameof(TimeWindowNavigationModel)))
		{
			return;
		}


		var timeWindowModel = parameters.GetValue<TimeWindowNavigationModel>(nameof(TimeWindowNavigationModel));

		if (timeWindowModel.TimeWindowCollection is null)
		{
			return;
		}

		// Matching is by Guid: a known collection has its windows and modified date replaced in
		// place, and an unknown one is appended.
		var existingCollection = _timeWindowCollections.FirstOrDefault(x => timeWindowModel.TimeWindowCollection is not null && x.Guid == timeWindowModel.TimeWindowCollection.Guid);

		_taskManager.InvokeOnMainThread(() =>
		{
			if (existingCollection is null)
			{
				TimeWindowCollections.Add(timeWindowModel.TimeWindowCollection);
			}
			else
			{
				existingCollection.TimeWindows = timeWindowModel.TimeWindowCollection.TimeWindows;
				existingCollection.LastModifiedDateUtc = timeWindowModel.TimeWindowCollection.LastModifiedDateUtc;
			}

			ShowTimeWindowCollections = _timeWindowCollections.Any();
		});
	}

	
	[PrismCommand]
	private void LimitedAccessExpirationChecksChangedCommandHandler()
	{
		// && binds tighter than ||, so the handler returns while initializing, or when Custom is
		// checked and both saved times exist; otherwise it resets the window from now.
		if (IsInitializing
			|| _customChecked
			&& _previouslySelectedStartTime != DateTime.MinValue
			&& _previouslySelectedEndTime != DateTime.MinValue)
		{
			return;
		}

		// For example, at 09:00 with 48 hours checked, start is 09:00 today and end is 09:00 two
		// days later; Custom without saved times gives three days.
		var currentTime = DateTime.Now;
		SelectedStartTime = currentTime;

		if (_twentyFourHoursChecked)
		{
			SelectedEndTime = currentTime.AddDays(1);
		}

		if (_fortyEightHoursChecked)
		{
			SelectedEndTime = currentTime.AddDays(2);
		}

		if (_customChecked)
		{
			SelectedEndTime = currentTime.AddDays(3);
		}
	}

	
	[PrismCommand]
	private async void ConfigureTimeWindowTappedCommandHandler()
	{
		if (TimeWindowCollections.Count > MaximumAllowedTimeWindowCollections)
		{
			_alertService.DisplayAlert(Resources.LanguageResources.LanguageResource.ConfigureTimeWindow,
				Resources.LanguageResources.LanguageResource.MaximumTimeWindowsUsed,
				Resources.LanguageResources.LanguageResource.Ok);
			return;
		}

		// IsEditing false with no collection asks the configuration page for a new collection.
		var navigationParameters = new NavigationParameters()
		{
			{
				nameof(TimeWindowNavigationModel),
				new TimeWindowNavigationModel()
				{
					IsEditing = false
				}
			}
		};

		_taskManager.InvokeOnMainThread(async () =>
		{
			await _navigationService.NavigateAsync("TimeWindowConfigurationPage", navigationParameters);
		});
	}

	[PrismCommand]
	private void TimeWindowCollectionSelectedHandler(TimeWindowCollection selectedCollection)
	{
		// The edited collection comes back through OnNavigatedTo and replaces the entry with the
		// same Guid.
		var navigationParameters = new NavigationParameters()
		{
			{
				nameof(TimeWindowNavigationModel),
				new TimeWindowNavigationModel()
				{
					IsEditing = true,
					TimeWindowCollection = selectedCollection
				}
			}
		};

		_taskManager.InvokeOnMainThread(async () =>
		{
			await _navigationService.NavigateAsync("TimeWindowConfigurationPage", navigationParameters);
		});
	}

	/// <summary>
	/// Set while a removal is running, so repeated taps on remove are ignored until it finishes.
	/// </summary>
	private bool _tapLock;

	
	[PrismCommand]
	private async void RemoveTimeWindowCommandHandler(TimeWindowCollection selectedCollection)
	{
		if (_tapLock)
		{
			return;
		}

		_tapLock = true;

		await _taskManager.InvokeOnMainThreadAsync(() =>
		{
			TimeWindowCollections.Remove(selectedCollection);
			ShowTimeWindowCollections = _timeWindowCollections.Any();

			return Task.CompletedTask;
		});

		// Cleared only after the main-thread removal and visibility update have completed.
		_tapLock = false;
	}

	private List<DropdownModel> ConfigureDropDown()
	{
		// Builds one entry per access type whose numeric value is not 0, labelled with its
		// translated Description attribute; a missing description passes an empty string to
		// Translate.
		var typeList = Enum.GetValues(typeof(AccessTypeEnum))
			.ToList<AccessTypeEnum>()
			.Where(accessType => (int)accessType != 0)
			.Select(accessType =>
			{
				string description = accessType.AsString(EnumFormat.Description) ?? "";
				return new DropdownModel
				{
					Value = accessType,
					Name = Resources.LanguageResources.LanguageHelpers.Translate(description)!
				};
			});

		return typeList.ToList();
	}

	
	[PrismTapLockCommand]
	private void DoneTappedCommandHandler()
	{
		var navigationParameters = new NavigationParameters()
		{
			{
				nameof(AccessDurationNavigationModel),
				new AccessDurationNavigationModel()
				{
					AccessTypeModel = new()
					{
						AccessType = (AccessTypeEnum?)_selectedAccessType?.Value ?? AccessTypeEnum.TriggerCount,
						ActionCount = _actionCount,
						StartTimeUtc = _selectedStartTime.ToUniversalTime(),
						EndTimeUtc = _selectedEndTime.ToUniversalTime(),
						TimeWindowCollections = _timeWindowCollections.ToList(),
						TimeWindowsEdited = false
					}
				}
			}
		};
		_taskManager.InvokeOnMainThread(() =>
		{
			// Returns the settings to the previous page, which receives them under the
			// AccessDurationNavigationModel key.
			_navigationService.GoBackAsync(navigationParameters);
		});
	}
}
