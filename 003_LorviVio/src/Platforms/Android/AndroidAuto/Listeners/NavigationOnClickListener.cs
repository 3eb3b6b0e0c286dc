/*
 * Handles taps that move between car screens, keeping the shared navigation context's screen stack
 * in step with the car ScreenManager. A target that is already on the stack is reached by popping
 * everything above it. Otherwise the target screen is pushed, or for Pop one screen is popped.
 * Operator and inbox detail screens carry a Guid or a message, have their own constructors, and
 * are pushed on the ScreenManager without an entry in the navigation context. An optional dispose
 * callback runs after every attempt that passed the TapLock check.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Platforms.Android.AndroidAuto.Enums;
using LorviVio.Platforms.Android.AndroidAuto.Interfaces;
using LorviVio.Platforms.Android.AndroidAuto.Screens;
using LorviVio.Platforms.Android.AndroidAuto.Services;
using LorviVio.Resources.LanguageResources;
using Prism.Ioc;

namespace LorviVio.Platforms.Android.AndroidAuto.Listeners;

internal class NavigationOnClickListener : Java.Lang.Object, IOnClickListener
{
	private readonly CarContext _carContext;
	private readonly ScreenManager _screenManager;
	private readonly AndroidAutoScreenEnums _screenEnum;
	private readonly Guid? _operatorGuid = null;
	private readonly NotificationModel? _message = null;
	private readonly IAndroidAutoNavigationContext _navigationContext = AndroidAutoNavigationContext.GetNavigationContext;

	private readonly IBackgroundMediatorService _backgroundMediatorService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>();
	private readonly ILoggerService _loggerService = ContainerLocator.Container.Resolve<IBackgroundMediatorService>().GetLoggerService();
	private readonly DisposeDelegate? _disposeDelegateCallback;

	/// <summary>
	/// General constructor. It rejects Operator and InboxDetail because those screens need an
	/// operator Guid or a message, and it is the only overload that takes a dispose callback.
	/// </summary>
	public NavigationOnClickListener(CarContext carContext, ScreenManager screenManager, AndroidAutoScreenEnums screenEnum, DisposeDelegate? disposeMethod = null)
	{
		if(screenEnum is AndroidAutoScreenEnums.Operator || screenEnum is AndroidAutoScreenEnums.InboxDetail)
		{
			throw new Exception("To navigate to a detail page, please use the appropriate constructor overload");
		}

		_carContext = carContext;
		_screenManager = screenManager;
		_screenEnum = screenEnum;
		_disposeDelegateCallback = disposeMethod;
	}

	public NavigationOnClickListener(CarContext carContext, ScreenManager screenManager, Guid operatorGuid)
	{
		_carContext = carContext;
		_screenManager = screenManager;
		_screenEnum = AndroidAutoScreenEnums.Operator;
		_operatorGuid = operatorGuid;
	}

	public NavigationOnClickListener(CarContext carContext, ScreenManager screenManager, NotificationModel message)
	{
		_carContext = carContext;
		_screenManager = screenManager;
		_screenEnum = AndroidAutoScreenEnums.InboxDetail;
		_message = message;
	}

	public async void OnClick()
	{
		// Sits outside the try, so a refused tap does not run the dispose callback.
		if (_backgroundMediatorService.TapLock)
		{
			CarToast.MakeText(_carContext, LanguageResource.ActionInProgress, CarToast.LengthLong)?.Show();
			return;
		}

		try
		{
			if(_navigationContext.ScreenInNavigationStack(_screenEnum))
			{
				var navigationStack = _navigationContext.GetNavigationStack();
				int indexOfPage = navigationStack.IndexOf(_screenEnum);

				// Pops until the target is on top. For a stack of Devices, Favourites, Inbox with
				// target Favourites (index 1, count 3), the loop runs once, for i = 2. Each pass
				// pops both stacks so they keep the same length.
				for (var i = navigationStack.Count - 1; i > indexOfPage; i--)
				{
					_navigationContext.PopScreenNavigationStack();
					_screenManager.Pop();
					await Task.Delay(50);
				}

				// The finally block still runs the dispose callback on this return.
				return;
			}

			switch (_screenEnum)
			{
				case AndroidAutoScreenEnums.Favourites:
					_navigationContext.PushToScreenNavigationStack(_screenEnum);
					_screenManager.Push(new AndroidAutoFavouritesScreen(_carContext));
					await Task.Delay(50);
					break;
				case AndroidAutoScreenEnums.Devices:
					_navigationContext.PushToScreenNavigationStack(_screenEnum);
					_screenManager.Push(new AndroidAutoDevicesScreen(_carContext, true));
					await Task.Delay(50);
					break;
				case AndroidAutoScreenEnums.Inbox:
					_navigationContext.PushToScreenNavigationStack(_screenEnum);
					_screenManager.Push(new AndroidAutoInboxScreen(_carContext));
					await Task.Delay(50);
					break;
				// These screens are not recorded in the navigation context here, unlike the list
				// screens above.
				case AndroidAutoScreenEnums.InboxDetail:
					if(_message is null) throw new Exception("Message is null");
					_screenManager.Push(new AndroidAutoInboxDetailScreen(_carContext, _message));
					await Task.Delay(50);
					break;
				case AndroidAutoScreenEnums.Operator:
					if(_operatorGuid is null) throw new Exception("Operator Guid is null");
					_screenManager.Push(new AndroidAutoOperatorScreen(_carContext, (Guid)_operatorGuid));
					await Task.Delay(50);
					break;
				case AndroidAutoScreenEnums.Pop:
					_navigationContext.PopScreenNavigationStack();
					_screenManager.Pop();
					await Task.Delay(50);
					break;
				default:
					throw new Exception("Page not specified");
			}
		}
		catch(Exception e) 
		{
			// Errors are only logged; the tap is not retried and the finally block still runs.
			_loggerService.LogException("Navigation On Click:", e);
		}
		finally
		{
			if (_disposeDelegateCallback is not null)
			{
				_disposeDelegateCallback();
			}
		}
	}

    public delegate void DisposeDelegate();
}
