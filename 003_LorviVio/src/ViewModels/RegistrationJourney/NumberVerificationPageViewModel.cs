/*
 * Collects a phone number and country for registration, asks the OTP service to send a code by
 * WhatsApp or SMS, and then opens the OTP verification page with the earlier registration details.
 * Initialize loads and sorts the country list on a background task and applies it on the main
 * thread. OnNavigatedTo may arrive before or after that load, so both paths apply the country
 * carried in the navigation model. Choosing a new country is a round trip to ItemSelectionPage,
 * whose result comes back through OnNavigatedTo. The OTP countdown events are handled only between
 * OnAppearing and OnDisappearing.
 */
using Prism.AppModel;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using BoilerplateGenerator;
using LorviVio.Events.Otp;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Navigation;
using LorviVio.Resources.LanguageResources;
using LorviVio.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;

namespace LorviVio.ViewModels.RegistrationJourney;

internal class NumberVerificationPageViewModel : BindableBase, IInitialize, INavigatedAware, IPageLifecycleAware
{
	readonly INavigationService _navigationService;
	readonly IOtpService _otpService;
	readonly IEventAggregator _eventAggregator;
	readonly ITaskManager _taskManager;
	readonly IAlertService _alertService;
	readonly IPhoneNumberService _phoneNumberService;

	[PrismProperty]
	private bool _isInitializing;

	[PrismProperty]
	private bool _whatsAppChecked;

	[PrismProperty]
	private bool _smsChecked;

	[PrismProperty]
	private string _userNumber;

	[PrismProperty]
	private bool _userNumberSetFocus;

	[PrismProperty]
	private bool _isUserNumberValid;

	[PrismProperty]
	private string _countryCode;

	[PrismProperty]
	private string _countryCodeNumeric;

	[PrismProperty]
	private CountryModel _selectedCountry;

	[PrismProperty]
	private List<CountryModel> _allCountries;

	[PrismProperty]
	private int _otpTimerSeconds;

	[PrismProperty]
	private string _tryAgainText;

	[PrismProperty]
	private bool _isCountdownVisible;

	[PrismProperty]
	private bool _forceShowKeyboard;

	private NumberVerificationPageNavigationModel _numberVerificationPageNavigationModel;

	private DelegateCommand _changeCountryCodeCommand;

	private TapLock _sendOtpCommandTapLock;

	private DelegateCommand _sendOtpCommand;

	public NumberVerificationPageViewModel(INavigationService navigationService, IOtpService otpService, IEventAggregator eventAggregator, ITaskManager taskManager, IAlertService alertService, IPhoneNumberService phoneNumberService)
	{
		_navigationService = navigationService;
		_otpService = otpService;
		_eventAggregator = eventAggregator;
		_taskManager = taskManager;
		_alertService = alertService;
		_phoneNumberService = phoneNumberService;

		// These defaults are what the page binds to until the background load in Initialize
		// replaces them with the chosen CountryModel's values.
		_isInitializing = true;
		_whatsAppChecked = true;
		_userNumber = "";
		_isUserNumberValid = true;
		_countryCode = "ZA";
		_countryCodeNumeric = "+27";

		_sendOtpCommandTapLock = new TapLock();
	}

	//IInitialize Implementation Method

	public void Initialize(INavigationParameters parameters)
	{
		// Sorting by CountryName runs off the UI thread; only the property assignments are
		// marshalled back to it.
		Task.Run(() =>
		{
			//Get country models.
			var allCountries = _phoneNumberService.GetCountryModels().OrderBy(x => x.CountryName).ToList();

			//We have to select a preselected default country considered more applicable to Mivera.
			var selectedCountry = allCountries.FirstOrDefault(x => x.CountryCode == Enums.CountryCode.ZA);

			//This operation requires a main thread callback.
			_taskManager.InvokeOnMainThread(() =>
			{
				AllCountries = allCountries;

				// A country from the navigation model wins when OnNavigatedTo has already run and
				// that country is in the list. Otherwise the ZA entry is used. If neither is
				// found, SelectedCountry, CountryCode and CountryCodeNumeric all become null.
				var navigationCountry = _numberVerificationPageNavigationModel == null ? null : allCountries.FirstOrDefault(x => x.CountryCode == _numberVerificationPageNavigationModel.CountryCode);
				SelectedCountry = navigationCountry ?? selectedCountry;
				CountryCode = SelectedCountry?.CountryCode.ToString();
				CountryCodeNumeric = SelectedCountry?.PhoneCode;

				IsInitializing = false;

				//Set the focus to the user number entry entry field
				UserNumberSetFocus = false;

				_taskManager.InvokeOnMainThreadAfterDelay(TimeSpan.FromMilliseconds(250), () =>
				{
					UserNumberSetFocus = true;
				});
			});
		});
	}

	//IPageLifecycleAware implementation

	public void OnAppearing()
	{
		Subscribe();
	}

	public void OnDisappearing()
	{
		Unsubscribe();
	}

	//INavigatedAware Implementation Methods

	public void OnNavigatedTo(INavigationParameters parameters)
	{
		//Process Number Verification Page Navigation Model
		if (parameters.ContainsKey("NumberVerificationPageNavigationModel"))
		{
			// Kept for SendOtpCommandHandler, which copies its user name, email and consent values
			// into the OTP page's model.
			_numberVerificationPageNavigationModel = parameters.GetValue<NumberVerificationPageNavigationModel>("NumberVerificationPageNavigationModel");

			UserNumber = _numberVerificationPageNavigationModel.UserNumber;

			// When the list is not loaded yet, Initialize applies this model's country once
			// loading finishes.
			if (AllCountries != null)
			{
				SelectedCountry = AllCountries.FirstOrDefault(x => x.CountryCode == _numberVerificationPageNavigationModel.CountryCode);
				CountryCode = SelectedCountry?.CountryCode.ToString();
				CountryCodeNumeric = SelectedCountry?.PhoneCode;
			}
		}

		//Process Selection Popup Return Data Model
		if (parameters.ContainsKey("ItemSelectionPageReturnNavigationModel"))
		{
			var returnNavigationModel = parameters.GetValue<ItemSelectionPageReturnNavigationModel>("ItemSelectionPageReturnNavigationModel");
			var selectedItem = returnNavigationModel.SelectedItem;

			// A null selected item leaves the current country as it is.
			if (selectedItem == null)
			{
				return;
			}

			// The Id being compared is the integer value of the CountryCode enum, as set in
			// ChangeCountryCodeCommandHandler. For example, a returned Id equal to
			// (int)CountryCode.ZA selects the ZA entry.
			SelectedCountry = AllCountries.FirstOrDefault(x => (int)x.CountryCode == selectedItem.Id);
			CountryCode = SelectedCountry?.CountryCode.ToString();
			CountryCodeNumeric = SelectedCountry?.PhoneCode;
		}
	}

	public void OnNavigatedFrom(INavigationParameters parameters)
	{
		//Not Implemented
	}

	//Commands

	[PrismTapLockCommand]
	private async Task SendOtpCommandHandler()
	{
		// The checks run in this order: number validation, the stored navigation model, network
		// access, then the OTP request. Only the network check tells the user why it stopped.
		if (!ValidateAndSetFocus())
		{
			return;
		}

		if (_numberVerificationPageNavigationModel == null)
		{
			return;
		}

		string fullPhoneNumber = _phoneNumberService.ToInternationalNumber(UserNumber, CountryCodeNumeric);
		// The channel depends only on WhatsAppChecked. When it is false, SMS is used.
		OtpPlatformEnum otpPlatformEnum = WhatsAppChecked ? OtpPlatformEnum.WhatsApp : OtpPlatformEnum.Sms;

		//Check if we have access to internet, else throw warning and return
		if (Connectivity.NetworkAccess != NetworkAccess.Internet)
		{
			await _alertService.DisplayAlert(LanguageResource.NumberVerificationTitle, LanguageResource.InternetAccessRequired, LanguageResource.Ok);
			return;
		}

		//Issue OTP Request and if true, navigate to the OTP Page
		if (!await _otpService.RequestOtp(fullPhoneNumber, otpPlatformEnum))
		{
			return;
		}

		var navigationParameters = new NavigationParameters
		{
			{
				"OtpVerificationPageNavigationModel",
				new OtpVerificationPageNavigationModel
				{
					UserName = _numberVerificationPageNavigationModel.UserName,
					UserEmail = _numberVerificationPageNavigationModel.UserEmail,
					MarketingConsent = _numberVerificationPageNavigationModel.MarketingConsent,
					TechnicalBulletinsConsent = _numberVerificationPageNavigationModel.TechnicalBulletinsConsent,
					UserFullNumber = fullPhoneNumber,
					CountryCode = SelectedCountry.CountryCode,
					OtpPlatform = otpPlatformEnum
				}
			}
		};

		// The navigation is run on the main thread, because the awaits before it may have resumed
		// elsewhere.
		await _taskManager.InvokeOnMainThreadAsync(async () =>
		{
			await _navigationService.NavigateAsync("OtpVerificationPage", navigationParameters);
		});
	}

	[PrismCommand]
	private async void ChangeCountryCodeCommandHandler()
	{
		//Prepare Navigation Selectable Item List
		List<SelectionItemModel> countryItems = AllCountries.Select(country => new SelectionItemModel
		{
			Id = (int)country.CountryCode,
			Selected = country.CountryCode == SelectedCountry.CountryCode,
			Name = country.CountryName,
			Description = string.Empty
		}).ToList();

		//Prepare Navigation Model Data
		var navigationParameters = new NavigationParameters()
		{
			{
				"ItemSelectionPageNavigationModel",
				new ItemSelectionPageNavigationModel
				{
					Title = LanguageResource.CountrySelectionTitle,
					SelectedItem = new SelectionItemModel{ Id = (int)SelectedCountry.CountryCode, Selected = false, Name = SelectedCountry.CountryName, Description = string.Empty},
					SelectableItems = countryItems
				}
			}
		};

		//Navigate to Selection List Page
		await _navigationService.NavigateAsync("ItemSelectionPage", navigationParameters);
	}

	/// <summary>
	/// This is set while a send is in progress, so repeated taps on SendOtpCommand are ignored
	/// until it is cleared.
	/// </summary>
	bool _isPageTapLocked = false;

	private void SendOtpCommandHandlerTapLock()
	{
		if (_isPageTapLocked)
		{
			return;
		}

		_isPageTapLocked = true;

		// The command returns at once. The send itself runs on the UI dispatcher, and the finally
		// block releases the flag even when the handler throws.
		Application.Current!.Dispatcher.Dispatch(async () =>
		{
			try
			{
				// The work also passes through the TapLock held in SendOtpCommandTapLock, on top
				// of the flag check above.
				await SendOtpCommandTapLock.RunAsync(async () =>
				{
					await SendOtpCommandHandler();
				});
			}
			finally
			{
				_isPageTapLocked = false;
			}
		});
	}

	/// <summary>
	/// An empty or null number forces IsUserNumberValid to false. This method never sets it back to
	/// true, so a false value stays until something else changes it.
	/// </summary>
	private bool ValidateAndSetFocus()
	{
		if (String.IsNullOrEmpty(UserNumber))
		{
			IsUserNumberValid = false;
		}

		//If any field is empty display error and return
		if (!IsUserNumberValid)
		{
			// This uses the same false-then-true toggle as Initialize, so focus returns to the
			// entry even if the flag was already true.
			_taskManager.InvokeOnMainThread(() =>
			{
				UserNumberSetFocus = false;
				UserNumberSetFocus = true;
			});

			return false;
		}

		return true;
	}

	//Subscribe Events

	private void Subscribe()
	{
		// Subscribing in OnAppearing and unsubscribing in OnDisappearing limits countdown updates
		// to the time the page is visible.
		_eventAggregator.GetEvent<OtpTimerTickedEvent>().Subscribe(OtpTimerTickedEventHandler);
		_eventAggregator.GetEvent<OtpTimerExpiredEvent>().Subscribe(OtpTimerExpiredEventHandler);
	}

	private void Unsubscribe()
	{
		_eventAggregator.GetEvent<OtpTimerTickedEvent>().Unsubscribe(OtpTimerTickedEventHandler);
		_eventAggregator.GetEvent<OtpTimerExpiredEvent>().Unsubscribe(OtpTimerExpiredEventHandler);
	}

	//Subscribe Event Handlers

	private void OtpTimerTickedEventHandler(int otpTimerSeconds)
	{
		OtpTimerSeconds = otpTimerSeconds;

		// For example, a tick of 30 formats 30 into the OtpAlreadySent resource text and shows the
		// countdown.
		TryAgainText = String.Format(LanguageResource.OtpAlreadySent, OtpTimerSeconds);
		IsCountdownVisible = true;
	}

	private void OtpTimerExpiredEventHandler()
	{
		// Only the visibility changes here; OtpTimerSeconds and TryAgainText keep their last
		// values.
		IsCountdownVisible = false;
	}

	//Command Properties

	public DelegateCommand ChangeCountryCodeCommand => _changeCountryCodeCommand ??= new DelegateCommand(ChangeCountryCodeCommandHandler);

	/// <summary>
	/// The command is bound to the tap-lock wrapper, not to SendOtpCommandHandler directly.
	/// </summary>
	public DelegateCommand SendOtpCommand => _sendOtpCommand ??= new DelegateCommand(SendOtpCommandHandlerTapLock);

	//Bindable Properties

	public bool IsInitializing
	{
		get => _isInitializing;
		set => SetProperty(ref _isInitializing, value);
	}

	public bool WhatsAppChecked
	{
		get => _whatsAppChecked;
		set => SetProperty(ref _whatsAppChecked, value);
	}

	public bool SmsChecked
	{
		get => _smsChecked;
		set => SetProperty(ref _smsChecked, value);
	}

	public string UserNumber
	{
		get => _userNumber;
		set => SetProperty(ref _userNumber, value);
	}

	public bool UserNumberSetFocus
	{
		get => _userNumberSetFocus;
		set => SetProperty(ref _userNumberSetFocus, value);
	}

	public bool IsUserNumberValid
	{
		get => _isUserNumberValid;
		set => SetProperty(ref _isUserNumberValid, value);
	}

	public string CountryCode
	{
		get => _countryCode;
		set => SetProperty(ref _countryCode, value);
	}

	public string CountryCodeNumeric
	{
		get => _countryCodeNumeric;
		set => SetProperty(ref _countryCodeNumeric, value);
	}

	public CountryModel SelectedCountry
	{
		get => _selectedCountry;
		set => SetProperty(ref _selectedCountry, value);
	}

	public List<CountryModel> AllCountries
	{
		get => _allCountries;
		set => SetProperty(ref _allCountries, value);
	}

	public int OtpTimerSeconds
	{
		get => _otpTimerSeconds;
		set => SetProperty(ref _otpTimerSeconds, value);
	}

	public string TryAgainText
	{
		get => _tryAgainText;
		set => SetProperty(ref _tryAgainText, value);
	}

	public bool IsCountdownVisible
	{
		get => _isCountdownVisible;
		set => SetProperty(ref _isCountdownVisible, value);
	}

	public bool ForceShowKeyboard
	{
		get => _forceShowKeyboard;
		set => SetProperty(ref _forceShowKeyboard, value);
	}

	/// <summary>
	/// The constructor creates this instance, and the wrapper reads it through this property on
	/// each tap, so a value assigned here takes effect from the next send.
	/// </summary>
	public TapLock SendOtpCommandTapLock
	{
		get => _sendOtpCommandTapLock;
		set => SetProperty(ref _sendOtpCommandTapLock, value);
	}
}
