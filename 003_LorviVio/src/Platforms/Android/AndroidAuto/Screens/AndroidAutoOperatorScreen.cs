/*
 * Shows one operator's activations as a grid on the car screen and redraws it as activations run
 * and IO states change. The constructor blocks on async calls to load the operator, its
 * activations with statuses and the settings. It then builds the first template and caches it in
 * _operatorTemplate, which OnGetTemplate returns. Each tile gets an ActivationsOnClickListener.
 * When a tap is confirmed, the listener calls SubscribeEventsCallback; the tapped event then marks
 * that tile as pending and the result event clears the mark. Every handler rebuilds the cached
 * template and calls Invalidate so the host asks for it again.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using AndroidX.Core.Graphics.Drawable;
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Events.Car;
using LorviVio.Events.Gsm;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Platforms.Android.AndroidAuto.Listeners;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Prism.Events;
using Prism.Ioc;
using _Microsoft.Android.Resource.Designer;
using Action = AndroidX.Car.App.Model.Action;
using ActionListener = LorviVio.Platforms.Android.AndroidAuto.Listeners.ActivationsOnClickListener;

namespace LorviVio.Platforms.Android.AndroidAuto.Screens;

internal class AndroidAutoOperatorScreen : Screen
{
	private readonly CarContext _carContext;
	private readonly IBackgroundMediatorService _backgroundMediatorService;
	private readonly ILoggerService _loggerService;
	/// <summary>
	/// Loaded once in the constructor. Later redraws reuse these models and only refresh their
	/// contrast and offline flags.
	/// </summary>
	private List<ActivationModel> _operatorActivations;
	private readonly Guid _operatorGuid;
	private readonly IEventAggregator _eventAggregator;
	private ITemplate _operatorTemplate;
	private readonly OperatorModel _operatorModel;
	/// <summary>
	/// Index of the tile shown with the pending icon, or null when no activation is running. It is
	/// kept so that IO redraws keep the mark.
	/// </summary>
	private int? _triggerIndex;
	private SettingsModel _settings;
    private readonly IDatabaseService _database;

    public AndroidAutoOperatorScreen(CarContext carContext, Guid operatorGuid) : base(carContext)
	{
		_carContext = carContext;
        _backgroundMediatorService = IContainerProviderExtensions.Resolve<IBackgroundMediatorService>(ContainerLocator.Container);
		_database = IContainerProviderExtensions.Resolve<IDatabaseService>(ContainerLocator.Container);
		_loggerService = _backgroundMediatorService.GetLoggerService();
		_operatorGuid = operatorGuid;
		_eventAggregator = _backgroundMediatorService.GetEventAggregator();

		/*Ensure there is only one subscription for this event*/
		if (_eventAggregator.GetEvent<BackgroundServicesGsmIoStateChange>().Contains(IoStatusUpdateHandler))
		{
			_eventAggregator?.GetEvent<BackgroundServicesGsmIoStateChange>().Unsubscribe(IoStatusUpdateHandler);
		}
		_eventAggregator?.GetEvent<BackgroundServicesGsmIoStateChange>().Subscribe(IoStatusUpdateHandler);

		_operatorModel = AsyncHelper.RunSync(async () => await _backgroundMediatorService.GetOperatorAsync(_operatorGuid));
		_operatorActivations = AsyncHelper.RunSync(async () => await _backgroundMediatorService.GetActivationsWithStatusesAsync(_operatorGuid));
		_settings = AsyncHelper.RunSync(async () => await _database.GetSettingsAsync());

        GenerateOperatorTemplate(null);
	}

	/// <summary>
	/// Clears the shared TapLock and removes the IO subscription made in the constructor, so the
	/// disposed screen no longer redraws.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		_backgroundMediatorService.TapLock = false;
		_eventAggregator?.GetEvent<BackgroundServicesGsmIoStateChange>().Unsubscribe(IoStatusUpdateHandler);
		base.Dispose(disposing);
	}

	public override ITemplate OnGetTemplate()
	{
		try
		{
			return _operatorTemplate;
		}
		catch (Exception e)
		{
			_loggerService.LogException($"On Get Template:", e);

			var personIcon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.ic_help_fill0_wght800_grad0_opsz48)).Build();
			_operatorTemplate = new MessageTemplate.Builder(LanguageResource.CarExceptionMessage)
											.SetHeaderAction(Action.AppIcon)
											.SetTitle(LanguageResource.CarExceptionTitle)
											.SetIcon(personIcon)
											.Build();

			return _operatorTemplate;
		}
	}

	private void CarActivationTappedHandler(int index)
	{
		try
		{
			// Unsubscribes itself first, so the subscription made by SubscribeEventsCallback
			// serves one tap only.
			_eventAggregator?.GetEvent<CarActivationTappedEvent>()?.Unsubscribe(CarActivationTappedHandler);
			_triggerIndex = index;
			GenerateOperatorTemplate(_triggerIndex);

			Invalidate();
		}
		catch (Exception e)
		{
			_loggerService.LogException($"Car Activation Tapped Handler:", e);
		}
	}

	private void CarActivationResultEventHandler(ActivationResponseEnum response)
	{
		try
		{
			_eventAggregator?.GetEvent<CarActivationResultEvent>()?.Unsubscribe(CarActivationResultEventHandler);
			// Clearing the index removes the pending icon on the rebuild. The handler also
			// unsubscribes itself, so the next tap must subscribe again.
			_triggerIndex = null;
			GenerateOperatorTemplate(_triggerIndex);

			Invalidate();
		}
		catch (Exception e)
		{
			_loggerService.LogException($"Car Activation Result Event Handler:", e);
		}
	}

	private void IoStatusUpdateHandler(Guid updatedOperatorGuid)
	{
		try
		{
			// The IO event is raised for any operator; updates for other operators are ignored.
			if (updatedOperatorGuid != _operatorGuid)
			{
				return;
			}

			GenerateOperatorTemplate(_triggerIndex);

			Invalidate();
		}
		catch (Exception e)
		{
			_loggerService.LogException($"Io Status Update Handler:", e);
		}
	}

	private void GenerateOperatorTemplate(int? selectedActionIndex)
	{
		try
		{
			var itemList = new ItemList.Builder().SetNoItemsMessage(LanguageResource.NoActionsAvailable);
			int index = 0;

			// Re-applies high contrast from the settings and marks the tile offline whenever
			// network access is not Internet, so each rebuild reflects current connectivity.
			_operatorActivations = _operatorActivations.Select(actionStatusModel =>
			{
				actionStatusModel.HighContrastModeActivated = _settings.HighContrastModeActivated;
				actionStatusModel.OfflineModeActivated = Connectivity.NetworkAccess != NetworkAccess.Internet;
				return actionStatusModel;
			}).ToList();

			foreach (var operatorAction in _operatorActivations)
			{
				string imageName = operatorAction.MappedIconUri;

				// Gate and door status tiles use IconUri instead of the mapped icon.
				if(operatorAction.Type is GsmActionTypeEnum.GateStatus or GsmActionTypeEnum.DoorStatus)
				{
					imageName = operatorAction.IconUri;
				}
                // Turns a file name into a drawable field name (for example, icon.png becomes
                // icon), then looks up the static field of that name by reflection. If there is no
                // match, the tile falls back to mc_default.
                imageName = imageName.Replace(".jpg", "").Replace(".png", "");
				var drawableIconField = typeof(ResourceConstant.Drawable).GetField(imageName);

                CarIcon.Builder imageBuilder;

				if(drawableIconField == null)
				{
					imageBuilder = new CarIcon.Builder(
                    IconCompat.CreateWithResource(_carContext, Resource.Drawable.mc_default));
                }
				else
				{
					var drawableIconId = (int)drawableIconField.GetValue(null);

					imageBuilder = new CarIcon.Builder(
					IconCompat.CreateWithResource(_carContext, drawableIconId));
				}

				
				var title = operatorAction.Name;
				var subTitle = "";

				ActionListener actionListener;

				// GSM tiles pass the IO number as the trigger id; other products pass TriggerId.
				// The index ties the listener to this tile for the pending mark.
				if(operatorAction.ProductType == ProductsEnum.GSM)
				{
					actionListener = new ActionListener(_carContext, operatorAction.OperatorGuid, operatorAction.IoNumber, index, SubscribeEventsCallback);

					// A subtitle is shown only for non-Action GSM tiles that have a state
					// description.
					if(operatorAction.Type is GsmActionTypeEnum.Action || string.IsNullOrEmpty(operatorAction.IoStateDescription))
					{
						subTitle = "";
					}
					else
					{
                        subTitle = operatorAction.IoStateDescription ?? "";
                    }
				}
				else
				{
					actionListener = new ActionListener(_carContext, operatorAction.OperatorGuid, operatorAction.TriggerId, index, SubscribeEventsCallback);
				}

				// The pending icon replaces the tile's own icon while its activation runs.
				if (selectedActionIndex == index)
				{
					imageBuilder = new CarIcon.Builder(
						IconCompat.CreateWithResource(_carContext, Resource.Drawable.car_pending)
						);
				}

				var image = imageBuilder.Build();

				var gridItemBuilder = new GridItem.Builder().SetTitle(title).SetText(subTitle).SetImage(image, GridItem.ImageTypeLarge);

                // Status tiles are display-only and get no click listener.
                if (operatorAction.Type is not GsmActionTypeEnum.GateStatus and
								    not GsmActionTypeEnum.Status and
								    not GsmActionTypeEnum.DoorStatus)
				{
                    gridItemBuilder.SetOnClickListener(actionListener);
                }

				itemList.AddItem(gridItemBuilder.Build());
				index++;
			}

			var list = itemList.Build();

			var gridTemplateBuilder = new GridTemplate.Builder().SetHeaderAction(Action.Back).SetTitle(_operatorModel.Name + ": " + LanguageResource.Actions).SetSingleList(list);

			// The previous template is disposed before the field is replaced.
			_operatorTemplate?.Dispose();
			_operatorTemplate = gridTemplateBuilder.Build();
		}
		catch (Exception e)
		{
			_loggerService.LogException($"Generate Operator Template:", e);

			// On any failure the cached template becomes an error message, which OnGetTemplate
			// then returns.
			var icon = new CarIcon.Builder(IconCompat.CreateWithResource(_carContext, Resource.Drawable.ic_help_fill0_wght800_grad0_opsz48)).Build();
			_operatorTemplate = new MessageTemplate.Builder(LanguageResource.CarExceptionMessage)
											.SetHeaderAction(Action.AppIcon)
											.SetTitle(LanguageResource.CarExceptionTitle)
											.SetIcon(icon)
											.Build();
		}
	}

	private void SubscribeEventsCallback()
	{
		// Called by the listener before it publishes, so both events reach this screen.
		_eventAggregator?.GetEvent<CarActivationTappedEvent>().Subscribe(CarActivationTappedHandler);
		_eventAggregator?.GetEvent<CarActivationResultEvent>().Subscribe(CarActivationResultEventHandler);
	}
}
