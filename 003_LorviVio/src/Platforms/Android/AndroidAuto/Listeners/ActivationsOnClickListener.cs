/*
 * Handles taps on one activation tile of the car screen. A tap is refused with a toast while the
 * shared TapLock is set. When the car app asks for double-tap activations, a first tap only arms a
 * one-second timer, and only a second tap inside that window goes on. A confirmed tap sets
 * TapLock, runs the owner's registration callback and publishes the tile index. It then awaits
 * PerformActivationAsync, publishes the result and clears TapLock.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using LorviVio.Enums.Activations;
using LorviVio.Events.Car;
using LorviVio.Interfaces;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Prism.Events;
using Prism.Ioc;

namespace LorviVio.Platforms.Android.AndroidAuto.Listeners;

internal class ActivationsOnClickListener : Java.Lang.Object, IOnClickListener
{
	private readonly Guid _operatorGuid;
	private readonly int _triggerId;
	private readonly IBackgroundMediatorService _backgroundMediatorService;
	private readonly IEventAggregator? _eventAggregator;
	private readonly ILoggerService _loggerService;

	private readonly int _actionIndex;
	private readonly RegisterSubscriptionDelegate _registerSubscriptionCallBack;
	private readonly CarContext _carContext;

	private readonly bool _requiresDoubleTapActivations;
	private readonly TimerWithCancellation? _doubleTapTimer;
	private bool _doubleTapStarted = false;

	public ActivationsOnClickListener(CarContext carContext, Guid operatorUuid, int triggerId, int actionIndex, RegisterSubscriptionDelegate registerSubscriptionCallBack)
	{
		_operatorGuid = operatorUuid;
		_triggerId = triggerId;
		_registerSubscriptionCallBack = registerSubscriptionCallBack;
		_carContext = carContext;
		_backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
		_loggerService = _backgroundMediatorService.GetLoggerService();
		_eventAggregator = _backgroundMediatorService.GetEventAggregator();
		_actionIndex = actionIndex;
		// Read once at construction by blocking on the async call, so a change to this setting
		// only reaches listeners created afterwards.
		_requiresDoubleTapActivations = AsyncHelper.RunSync(async () => await _backgroundMediatorService.CarAppRequiresDoubleTapActivationsAsync());

		if (_requiresDoubleTapActivations)
		{
			// The elapsed handler drops the pending first tap, so a tap after one second counts as
			// a new first tap.
			_doubleTapTimer = new TimerWithCancellation(TimeSpan.FromSeconds(1), DoubleTapTimerElapsedHandler, false);
		}
	}

	public async void OnClick()
	{
		try
		{
			if (_backgroundMediatorService is null || _backgroundMediatorService.TapLock)
			{
				CarToast.MakeText(_carContext, LanguageResource.ActionInProgress, CarToast.LengthLong)?.Show();
				return;
			}

			if (_requiresDoubleTapActivations)
			{
				if (!_doubleTapStarted)
				{
					_doubleTapStarted = true;
					_doubleTapTimer?.Start();
					return;
				}

				_doubleTapStarted = false;
				_doubleTapTimer?.Stop();
			}

			_backgroundMediatorService.TapLock = true;
			// Runs before the publish so the owning screen is already subscribed to the tapped and
			// result events when they are raised.
			_registerSubscriptionCallBack.Invoke();
			_eventAggregator?.GetEvent<CarActivationTappedEvent>()?.Publish(_actionIndex);

			ActivationResponseEnum result = await _backgroundMediatorService.PerformActivationAsync(_operatorGuid, _triggerId);

			await Task.Delay(50);

			if (_backgroundMediatorService is null || _eventAggregator is null)
			{
				return;
			}

			_eventAggregator?.GetEvent<CarActivationResultEvent>()?.Publish(result);
			_backgroundMediatorService.TapLock = false;
		}
		catch(Exception e)
		{
			_loggerService.LogException(nameof(OnClick), e);
			if (_backgroundMediatorService is null || _eventAggregator is null)
			{
				return;
			}

			// Releases the lock after a failure so later taps are not refused.
			_backgroundMediatorService.TapLock = false;
		}
	}

	private void DoubleTapTimerElapsedHandler()
	{
		_doubleTapStarted = false;
		CarToast.MakeText(_carContext, LanguageResource.DoubleTapToSendActivation, CarToast.LengthShort)?.Show();
	}

	public delegate void RegisterSubscriptionDelegate();
}
