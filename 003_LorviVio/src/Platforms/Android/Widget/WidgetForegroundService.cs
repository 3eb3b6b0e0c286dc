/*
 * Runs the home-screen widget's trigger buttons as a short foreground service. Each tap arrives as
 * an intent in OnStartCommand, which puts the service in the foreground and then, on a background
 * task, reads the trigger from a JSON extra. It then applies the optional tap-again confirmation,
 * cancel-by-second-tap, the optional security PIN via notification, and the activation through
 * IBackgroundMediatorService. Outcomes go through SetGateStatus, which updates the notification
 * (and speech), the label and per-trigger icons with partial RemoteViews updates of every placed
 * widget. Taps share state in WidgetStatuses, _doubleTapTriggerId, _cancelTriggerId and
 * _actionCancelled, and four timers handle the tap window, label reset, idle shutdown and the
 * final StopSelf.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Interfaces;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Newtonsoft.Json;
using Plugin.Maui.AppRating;
using Prism.Ioc;

namespace LorviVio.Platforms.Android.Widget;

/// <summary>
/// Not exported, so other apps cannot start it; the short-service type here must match the type
/// passed to StartForeground on API 29 and above.
/// </summary>
[Service(ForegroundServiceType = global::Android.Content.PM.ForegroundService.TypeShortService, Exported = false)]
public class WidgetForegroundService : global::Android.App.Service
{
    /// <summary>
    /// Used both by StartForeground and by UpdateNotification's Notify, so each status update
    /// replaces the foreground notification instead of adding another.
    /// </summary>
    public const int ServiceRunningNotificationId = 84395;

    /// <summary>
    /// Set only by the parameterless constructor; the JNI-handle constructor leaves every field at
    /// its default.
    /// </summary>
    private readonly IBackgroundMediatorService _backgroundMediatorService;
    private readonly IBleManagerService _bleManagerService;
    private readonly global::Android.App.NotificationManager _notificationManager;
    private readonly IWidgetUpdateService _widgetUpdateService;
    private readonly ILoggerService _loggerService;
    /// <summary>
    /// Durations are set in the constructor: double-tap window 2 s, label reset 2 s, idle stop 5 s,
    /// StopSelf delay 2 s.
    /// </summary>
    private readonly TimerWithCancellation _doubleTapTimer;
    private readonly TimerWithCancellation _clearStatusTimer;
    private readonly TimerWithCancellation _stopServiceTimer;
    private readonly TimerWithCancellation _disposeTimer;
    /// <summary>
    /// Both settings are read once at construction, so a changed setting takes effect only in a new
    /// service instance.
    /// </summary>
    private readonly bool _widgetRequiresDoubleTapActivations;
    private readonly bool _isTextToSpeechEnabled;
    
    /// <summary>
    /// Holds one entry per trigger index 1 to 8; index 0 is used by SetGateStatus to mean "no
    /// trigger icon to change".
    /// </summary>
    private List<WidgetStatus> WidgetStatuses; // 8 - Index position for 8 triggers
    /// <summary>
    /// True only while the cancel path awaits its stop calls; the in-flight action reads it after
    /// GetSecurityPinAsync and skips the PIN request if it sees true.
    /// </summary>
    private bool _actionCancelled; // flag to identify if widget action has been cancelled via auth notification
    private bool PinEnteredSuccessful { get; set; }
    /// <summary>
    /// True from StartForeground in OnStartCommand until StopService; gates notification updates
    /// and whether an activation result is shown.
    /// </summary>
    private bool _serviceInForeground;
    /// <summary>
    /// WidgetIndex of the trigger currently showing the tap-again prompt, or -1 when none; reset by
    /// a matching second tap or by the 2 s timer.
    /// </summary>
    private int _doubleTapTriggerId = -1;
    /// <summary>
    /// WidgetIndex of the action in flight, or -1 when none; a later tap on the same index cancels
    /// it, a tap on another index only reports that an action is running.
    /// </summary>
    private int _cancelTriggerId = -1;

    /// <summary>
    /// Carried by the notification's Stop button and compared for exact equality in OnStartCommand.
    /// </summary>
    private const string StopServiceIntentAction = "com.velnevel.dranonoremote.STOP_FOREGROUND_SERVICE";

    public void SetPinEnteredStatus(bool correctPinEntered)
    {
        this.PinEnteredSuccessful = correctPinEntered;
    }

    /// <summary>
    /// Runtime constructor for wrapping an existing Java object; it runs none of the setup below,
    /// so services, timers and WidgetStatuses stay null.
    /// </summary>
    public WidgetForegroundService(nint handle, global::Android.Runtime.JniHandleOwnership transfer) :
        base(handle, transfer)
    {
    }

    /// <summary>
    /// Shows the initializing label, creates notification channels on API 26+, resolves services
    /// from the Prism container, builds the timers, reads two settings synchronously, seeds eight
    /// Idle statuses and starts the idle stop countdown before blanking the label.
    /// </summary>
    public WidgetForegroundService()
    {
        try
        {
            ShowInitText(global::Android.App.Application.Context, true);
            // Notification channels exist only from API 26; GetServiceNotification posts to a
            // channel id that must already be registered.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O) 
            {
                NotificationChannelInitialization.InitialiseNotificationChannels(global::Android.App.Application.Context);
            }
            _notificationManager = global::Android.App.Application.Context.GetSystemService(global::Android.App.Application.NotificationService) as NotificationManager;
        
            var containerProvider = ContainerLocator.Container;
            _backgroundMediatorService = containerProvider.Resolve<IBackgroundMediatorService>();
            _loggerService = containerProvider.Resolve<ILoggerService>();
            _doubleTapTimer = new TimerWithCancellation(TimeSpan.FromSeconds(2), DoubleTapTimerCallback, false);
            _clearStatusTimer = new TimerWithCancellation(TimeSpan.FromSeconds(2), ClearStatusTimerCallback, false);
            _stopServiceTimer = new TimerWithCancellation(TimeSpan.FromSeconds(5), StopServiceTimerCallback, false);
            _disposeTimer = new TimerWithCancellation(TimeSpan.FromSeconds(2), DisposeTimerCallback, false);
            // The BLE manager is taken from the mediator rather than resolved from the container.
            _bleManagerService = _backgroundMediatorService.GetBleManagerService();
            _widgetUpdateService = containerProvider.Resolve<IWidgetUpdateService>();
            // RunSync blocks the constructor until the mediator returns each setting.
            _widgetRequiresDoubleTapActivations = AsyncHelper.RunSync<bool>(async () => await _backgroundMediatorService.WidgetRequiresDoubleTapActivationsAsync());
            _isTextToSpeechEnabled = AsyncHelper.RunSync<bool>(async () => await _backgroundMediatorService.TextToSpeechActivatedAsync());
            WidgetStatuses = new List<WidgetStatus>();
            // Indices run 1 to 8 so WidgetTriggerIndex matches the N in the action_N_... resource
            // names used by LayoutUpdateTriggerStatus.
            for(int i = 1; i <= 8; i++) WidgetStatuses.Add(new WidgetStatus { WidgetTriggerIndex = i, WidgetTriggerStatus = WidgetTriggerStatusEnum.Idle});
            _stopServiceTimer.Start(); // this is getting created everytime the widget process is created which is every time a widget trigger is pressed in a swiped away state
            // Therefore, if nothing is happening for 5 seconds we will stop the service.
            ShowInitText(global::Android.App.Application.Context, false);
        }
        catch (Exception exception)
        {
            _loggerService.LogException($"WIDGET SERVICE:", exception);
        }
        finally
        {
            // Stop then Start restarts the 2 s reset even if setup failed; the null checks cover
            // an exception thrown before the timer was created.
            _clearStatusTimer?.Stop();
            _clearStatusTimer?.Start();
        }
    }

    public override void OnCreate()
    {
        base.OnCreate();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    /// <summary>
    /// Fires 2 s after a first tap; once the id is -1 the next tap on that trigger prompts again
    /// instead of activating. The prompt icon itself is reset by the clear-status timer.
    /// </summary>
    private void DoubleTapTimerCallback()
    {
        try
        {
            _doubleTapTriggerId = -1;
        }
        catch (Exception exception)
        {
            _loggerService.LogException($"WIDGET SERVICE:", exception);
        }
    }
    
    /// <summary>
    /// Runs 2 s after the last non-progress status text, blanking the label and returning icons to
    /// Idle.
    /// </summary>
    private void ClearStatusTimerCallback()
    {
        ClearStatus();
    }

    /// <summary>
    /// Builds one RemoteViews with a blank label plus icon changes and pushes it to every widget
    /// instance. With force, all eight slots go Idle; otherwise only non-Idle slots, and
    /// includePending false keeps Pending spinners. Example: slot 3 Pending and slot 5 Fail with
    /// includePending false resets only slot 5.
    /// </summary>
    private void ClearStatus(bool forceResetAllTriggerStatuses = false, bool includePending = true)
    {
        try
        {
            var resetActionBarLabelRemoteViews = new RemoteViews(this.PackageName, Resource.Layout.widget_layout);
            resetActionBarLabelRemoteViews.SetTextViewText(Resource.Id.gate_actionbar_label, "");
            if (forceResetAllTriggerStatuses) 
            {
                // The label reset and the icon changes are collected on one RemoteViews instance
                // and then pushed in a single partial update of each widget.
                for(int i = 1; i <= 8; i++) UpdateTriggerStatus(i, WidgetTriggerStatusEnum.Idle, resetActionBarLabelRemoteViews);
            }
            else
            {
                IEnumerable<WidgetStatus> resetStatues;
                if (includePending) resetStatues = WidgetStatuses.Where(x => x.WidgetTriggerStatus != WidgetTriggerStatusEnum.Idle); 
                else resetStatues = WidgetStatuses.Where(x => x.WidgetTriggerStatus != WidgetTriggerStatusEnum.Idle && x.WidgetTriggerStatus != WidgetTriggerStatusEnum.Pending); 
                foreach (var widgetStatus in resetStatues) UpdateTriggerStatus(widgetStatus.WidgetTriggerIndex, WidgetTriggerStatusEnum.Idle, resetActionBarLabelRemoteViews);
            }
            // Identifies the widget provider so GetAppWidgetIds returns every placed instance of
            // this widget.
            var componentName = new ComponentName(this, Java.Lang.Class.FromType(typeof(WidgetProvider)).Name);
            var appWidgetManager = AppWidgetManager.GetInstance(this);
            // A partial update applies only the properties set on this RemoteViews and keeps the
            // rest of each widget's layout.
            foreach (int appWidgetId in appWidgetManager.GetAppWidgetIds(componentName)) appWidgetManager.PartiallyUpdateAppWidget(appWidgetId, resetActionBarLabelRemoteViews);
        }
        catch (Exception exception)
        {
            _loggerService.LogException($"WIDGET SERVICE:", exception);
        }
    }

    /// <summary>
    /// Fires after 5 s in which no tap has restarted the countdown.
    /// </summary>
    private void StopServiceTimerCallback()
    {
        StopService();
    }

    /// <summary>
    /// Takes the Context as a parameter; the constructor passes the application context. True shows
    /// the initializing text, false blanks the label.
    /// </summary>
    private void ShowInitText(Context context, bool isLoadingSpinnerVisible)
    {
        var actionBarLabelRemoteViews = new RemoteViews(context.PackageName, Resource.Layout.widget_layout);
        var componentName = new ComponentName(context, Java.Lang.Class.FromType(typeof(WidgetProvider)).Name);
        actionBarLabelRemoteViews.SetTextViewText(Resource.Id.gate_actionbar_label, isLoadingSpinnerVisible ? LanguageResource.Initializing : "");
        var appWidgetManager = AppWidgetManager.GetInstance(context);
        foreach (int appWidgetId in appWidgetManager.GetAppWidgetIds(componentName)) appWidgetManager.PartiallyUpdateAppWidget(appWidgetId, actionBarLabelRemoteViews);
    }

    /// <summary>
    /// Requests a widget refresh, stops GSM polling and BLE scanning, then stops all three timers
    /// so none fires during shutdown. It clears the foreground flag so late activation results are
    /// neither shown nor announced, resets all eight slots and leaves StopSelf to the dispose timer
    /// 2 s later. Exceptions are swallowed.
    /// </summary>
    private void StopService()
    {
        try
        {
            _widgetUpdateService.SendWidgetUpdateRequest();
            _backgroundMediatorService.StopGsmPolling();
            _backgroundMediatorService.StopBleScanning();
            _stopServiceTimer?.Stop();
            _clearStatusTimer?.Stop();
            _doubleTapTimer?.Stop();
            _serviceInForeground = false;
            // Forced so Pending spinners are reset as well.
            ClearStatus(true);
            _disposeTimer?.Start();
        }
        catch (Exception)
        {
            // ignored
        }
    }

    /// <summary>
    /// Ends the service 2 s after StopService.
    /// </summary>
    private void DisposeTimerCallback()
    {
        _disposeTimer?.Stop();
        StopSelf();
    }

    /// <summary>
    /// Every start first promotes the service to the foreground. A null action only restarts the
    /// idle countdown, the Stop action shuts down, other actions lacking the trigger text are
    /// ignored, and trigger actions are handled on a background task. Every path returns Sticky.
    /// </summary>
    public override StartCommandResult OnStartCommand(global::Android.Content.Intent intent, StartCommandFlags flags, int startId)
    {
        try
        {
            // The overload taking a foreground service type exists from API 29; older versions use
            // the two-argument form.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
            {
                StartForeground(ServiceRunningNotificationId, GetServiceNotification(""), global::Android.Content.PM.ForegroundService.TypeShortService);
            }
            else
            {
                StartForeground(ServiceRunningNotificationId, GetServiceNotification(""));
            }
            _serviceInForeground = true;
            // Idle countdown is paused while this intent is handled; each exit path below restarts
            // it or calls StopService.
            _stopServiceTimer.Stop();
            if (intent?.Action == null)
            {
                _stopServiceTimer.Start(); // restart
                return StartCommandResult.Sticky;
            }
            // Vibrates for any intent with an action, including Stop and ignored actions, because
            // the checks come after it.
            Microsoft.Maui.Devices.Vibration.Vibrate(TimeSpan.FromMilliseconds(200));
            if (intent?.Action == StopServiceIntentAction)
            {
                StopService();
                return StartCommandResult.Sticky;
            }
            // Contains, not equality, so any action that includes this text is treated as a
            // trigger.
            if(!intent.Action.Contains("com.velnevel.dranonoremote.GATE_TRIGGER")) return StartCommandResult.Sticky;
        }
        catch (Exception exception)
        {
            // Restarting here means a failure while going foreground still ends in StopService
            // after 5 s.
            _stopServiceTimer.Start(); // restart
            _loggerService.LogException($"WIDGET SERVICE:", exception);
            return StartCommandResult.Sticky;
        }
                
        // Background processing off of the main thread
        Task.Run(async () =>
        {
            // Set only for a tap made while another action runs, so this task's finally leaves the
            // idle countdown to the running action.
            var otherActionRunning = false;
            try
            {
                var jsonExtraData = intent?.Extras?.GetString("com.velnevel.dranonoremote.EXTRA_GATE_TRIGGER");
                var widgetFavoriteTrigger = JsonConvert.DeserializeObject<WidgetFavoriteTrigger>(jsonExtraData);
                // A null trigger skips all handling; the finally still restarts the idle
                // countdown.
                if (widgetFavoriteTrigger != null)
                {
                    // Configured to have tap again behavior
                    if (_widgetRequiresDoubleTapActivations && _doubleTapTriggerId != widgetFavoriteTrigger.WidgetIndex)
                    {
                        // Cancel any previous triggers
                        ClearStatus(includePending: false);
                        
                        // Ask to tap again
                        SetGateStatus(LanguageResource.TapAgainToSendAction, false, widgetFavoriteTrigger.WidgetIndex, WidgetTriggerStatusEnum.WaitingForDoubleTap);
                        // Remembers which trigger was tapped, and the timer restart gives each
                        // first tap its own 2 s window. Example: tap trigger 2,
                        // _doubleTapTriggerId becomes 2; tap 2 again at 1.5 s and it proceeds, at
                        // 2.5 s it prompts again.
                        _doubleTapTriggerId = widgetFavoriteTrigger.WidgetIndex;
                        _doubleTapTimer.Stop();
                        _doubleTapTimer.Start();
                        // Returning still runs the finally, so a tap-again prompt with no second
                        // tap lets the service stop 5 s later.
                        return;
                    }

                    // A matching second tap consumes the prompt so a third tap must start over.
                    if (_widgetRequiresDoubleTapActivations && _doubleTapTriggerId == widgetFavoriteTrigger.WidgetIndex)
                    {
                        _doubleTapTimer.Stop();
                        _doubleTapTriggerId = -1;
                    }

                    // A tap on the trigger whose action is running cancels it. The BLE action is
                    // cancelled, the PIN prompt and its notification are removed, and
                    // _actionCancelled is cleared again once those awaits finish.
                    if (_cancelTriggerId == widgetFavoriteTrigger.WidgetIndex)
                    {
                        _cancelTriggerId = -1;
                        _actionCancelled = true;
                        _bleManagerService.CancelWidgetAction();
                        SetGateStatus(LanguageResource.ActionCancelling, true, widgetFavoriteTrigger.WidgetIndex, WidgetTriggerStatusEnum.Cancelled);
                        _backgroundMediatorService.UnsubscribeForUserAuthenticationResult();
                        await _backgroundMediatorService.StopAuthenticationTask(); // Stop security pin popup if foreground therefore cancelling appears faster
                        await _backgroundMediatorService.RemovePinAuthenticationNotification(); // Stop auth notification if there is one already there to avoid duplicates on cancel not being complete when action is pressed again.
                        _actionCancelled = false;
                    }
                    else if (_cancelTriggerId != -1)
                    {
                        otherActionRunning = true;
                        SetGateStatus(LanguageResource.ActionInProgress);
                    }
                    else
                    {
                        // The slot is claimed before any await, so taps handled meanwhile take the
                        // cancel or in-progress branch.
                        _cancelTriggerId = widgetFavoriteTrigger.WidgetIndex;
                        SetGateStatus(LanguageResource.ActionPending, true, widgetFavoriteTrigger.WidgetIndex, WidgetTriggerStatusEnum.Pending);
                        
                        // Stays at the default when the PIN step ends with neither Successful nor
                        // Failed; that value is then mapped by the switches below.
                        var activationResult = default(ActivationResponseEnum);

                        var authCheckResult = await _backgroundMediatorService.GetSecurityPinAsync();
                        
                        // A PIN is requested only when the setting compares equal to true, a
                        // non-empty PIN exists and no cancel is in progress; otherwise the
                        // activation runs directly.
                        if (authCheckResult.RequestAuthOnActivationSent == true && authCheckResult.Pin != "" && !_actionCancelled)
                        {
                            // action is pending and it is configured to request a security pin before sending
                            _backgroundMediatorService.SubscribeForUserAuthenticationResult();
                            await _backgroundMediatorService.SendPinAuthenticationNotification();
                            var securityPinResult = await _backgroundMediatorService.CompleteAuthenticationTask(); // if user interacts with notification instead of this widget, the notification will still get unsubscribed to avoid continuation of sending
                            // Removal and unsubscribe happen whatever the PIN result was.
                            await _backgroundMediatorService.RemovePinAuthenticationNotification();
                            _backgroundMediatorService.UnsubscribeForUserAuthenticationResult();
                            if (securityPinResult == RequestSecurityPinTaskResult.Successful) //Notification has triggered event with success
                            {
                                activationResult = await _backgroundMediatorService.PerformActivationAsync(widgetFavoriteTrigger.OperatorUuid, widgetFavoriteTrigger.TriggerId);
                            }
                            else if(securityPinResult == RequestSecurityPinTaskResult.Failed) // Failed auth - UI automatically closes
                            {
                                // Failed auth sets the fail icon and frees the slot; the return
                                // still passes through the finally, restarting the idle countdown.
                                SetGateStatus(LanguageResource.AuthenticationFailed, true, widgetFavoriteTrigger.WidgetIndex, WidgetTriggerStatusEnum.Fail);
                                _cancelTriggerId = -1;
                                return;
                            }
                        }
                        else
                        {
                            activationResult = await _backgroundMediatorService.PerformActivationAsync(widgetFavoriteTrigger.OperatorUuid, widgetFavoriteTrigger.TriggerId);
                        }
                        // Skipped once StopService has run, so no result is shown or spoken after
                        // shutdown.
                        if(_serviceInForeground)
                        {
                            // Unlisted results fall through to UnableToPerformAction.
                            var statusText = activationResult switch
                            {
                                ActivationResponseEnum.ACTIVATION_OK => LanguageResource.ActionSent,
                                ActivationResponseEnum.ACTIVATION_TIMEOUT => LanguageResource.TimedOut,
                                ActivationResponseEnum.ACTIVATION_FAILED => LanguageResource.ActionFailed,
                                ActivationResponseEnum.ACTIVATION_CANCELLATION_REQUESTED => LanguageResource.ActionCancelled,
                                ActivationResponseEnum.ACTIVATION_DEVICE_OFFLINE => LanguageResource.GwebDeviceOffline,
                                ActivationResponseEnum.ACTIVATION_NO_INTERNET => LanguageResource.InternetAccessRequired,
                                ActivationResponseEnum.ACTIVATION_TIME_BARRED => LanguageResource.FailedTimeBarred,
                                ActivationResponseEnum.ACTIVATION_CONFIGURATION_MISMATCH => LanguageResource.UpdatingConfiguration,
                                _ => LanguageResource.UnableToPerformAction
                            };

                            // Only ACTIVATION_OK gives Success and only cancellation gives
                            // Cancelled; everything else, including configuration mismatch, shows
                            // the fail icon. Example: ACTIVATION_CONFIGURATION_MISMATCH shows
                            // UpdatingConfiguration with the fail icon.
                            var triggerStatus = activationResult switch
                            {
                                ActivationResponseEnum.ACTIVATION_OK => WidgetTriggerStatusEnum.Success,
                                ActivationResponseEnum.ACTIVATION_TIMEOUT or ActivationResponseEnum.ACTIVATION_DEVICE_OFFLINE or ActivationResponseEnum.ACTIVATION_NO_INTERNET or ActivationResponseEnum.ACTIVATION_TIME_BARRED or ActivationResponseEnum.ACTIVATION_FAILED => WidgetTriggerStatusEnum.Fail,
                                ActivationResponseEnum.ACTIVATION_CANCELLATION_REQUESTED => WidgetTriggerStatusEnum.Cancelled,
                                _ => WidgetTriggerStatusEnum.Fail
                            };
                            
                            // Result texts are not progress texts, so SetGateStatus restarts the 2
                            // s reset and the label and icon return to Idle afterwards.
                            SetGateStatus(statusText, true, widgetFavoriteTrigger.WidgetIndex, triggerStatus);
                            
                            // The slot is freed only after the result is shown, so a tap during
                            // display does not cancel a finished action.
                            _cancelTriggerId = -1;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                _loggerService.LogException($"WIDGET SERVICE:", exception);
            }
            finally
            {
                // This runs in finally, so every processed tap ends with a fresh 5-second idle
                // countdown, except a tap made while another action runs; that action restarts it.
                if (!otherActionRunning) _stopServiceTimer.Start();
            }
        });
        // Returns at once while the background task continues.
        return StartCommandResult.Sticky;
    }

    /// <summary>
    /// The Stop action sends StopServiceIntentAction back to this service, which OnStartCommand
    /// routes to StopService. The content intent targets WidgetProvider, both pending intents are
    /// immutable, and the notification is ongoing so it cannot be swiped away while shown.
    /// </summary>
    private Notification GetServiceNotification(string content)
    {
        var openAppIntent = new Intent(this, typeof(WidgetProvider));
        var pendingOpenAppIntent = PendingIntent.GetActivity(this, 0, openAppIntent, PendingIntentFlags.Immutable);
        var stopServiceIntent = new Intent(this, typeof(WidgetForegroundService));
        stopServiceIntent = stopServiceIntent.SetAction(StopServiceIntentAction);
        var stopServicePendingIntent = PendingIntent.GetService(this, 2, stopServiceIntent, PendingIntentFlags.Immutable);
        return new Notification.Builder(this, "com.velnevel.dranonoremote.widgetevents")
                .SetContentTitle(LanguageResource.WidgetNotificationTitle)
                .SetChannelId("com.velnevel.dranonoremote.widgetevents")
                .SetContentText(content)
                .SetSmallIcon(Resource.Drawable.dranono_icon)
                .SetContentIntent(pendingOpenAppIntent)
                .SetOngoing(true)
                .AddAction(new Notification.Action(Resource.Drawable.dranono_icon, "Stop", stopServicePendingIntent))
                .Build();
    }

    /// <summary>
    /// Does nothing after StopService; otherwise it reposts under the same id to replace the text
    /// and, when enabled, speaks it without awaiting the speech.
    /// </summary>
    private void UpdateNotification(string content)
    {
        if (!_serviceInForeground) return;
        _notificationManager?.Notify(ServiceRunningNotificationId, GetServiceNotification(content));
        if(_isTextToSpeechEnabled) TextToSpeech.SpeakAsync(content);
    }

    /// <summary>
    /// Sets the label on every widget instance, optionally updates the notification, decides the
    /// reset timer and changes one trigger icon. The pending, cancelling and in-progress texts stop
    /// the reset so they stay until replaced; any other text restarts the 2 s countdown. The choice
    /// compares the text, not the status argument.
    /// </summary>
    private void SetGateStatus(string status, bool updateNotification = true, int widgetIndex = 0, WidgetTriggerStatusEnum triggerStatusEnum = WidgetTriggerStatusEnum.Idle)
    {
        try
        {
            if (updateNotification) UpdateNotification(status);
            var appWidgetManager = AppWidgetManager.GetInstance(this);
            var componentName = new ComponentName(this, Java.Lang.Class.FromType(typeof(WidgetProvider)).Name);
            int[] appWidgetIds = appWidgetManager?.GetAppWidgetIds(componentName);
            var remoteViews = new RemoteViews(this.PackageName, Resource.Layout.widget_layout);
            remoteViews.SetTextViewText(Resource.Id.gate_actionbar_label, status);

            if (status.Equals(LanguageResource.ActionPending) || status.Equals(LanguageResource.ActionCancelling) || status.Equals(LanguageResource.ActionInProgress)) _clearStatusTimer.Stop(); else
            {
                _clearStatusTimer.Stop();
                _clearStatusTimer.Start();
            }
            
            // Icon changes go on the same RemoteViews so label and icon reach each widget in one
            // partial update.
            UpdateTriggerStatus(widgetIndex, triggerStatusEnum, remoteViews);
            
            foreach (int appWidgetId in appWidgetIds)
            {
                appWidgetManager?.PartiallyUpdateAppWidget(appWidgetId, remoteViews);
            }
        }
        catch (Exception exception)
        {
            _loggerService.LogException($"WIDGET SERVICE:", exception);
        }
    }

    /// <summary>
    /// Records the status in WidgetStatuses and queues the matching icon change; index 0 changes
    /// nothing. An index outside 1 to 8 finds no entry and the assignment throws, which the
    /// callers' catch blocks log.
    /// </summary>
    private void UpdateTriggerStatus(int widgetIndex, WidgetTriggerStatusEnum statusEnum, RemoteViews remoteViews)
    {
        if (widgetIndex == 0) return;
        var trigger = WidgetStatuses.FirstOrDefault(x => x.WidgetTriggerIndex == widgetIndex);
        trigger.WidgetTriggerStatus = statusEnum;
        LayoutUpdateTriggerStatus(widgetIndex, statusEnum, remoteViews);
    }
    
    /// <summary>
    /// Builds seven view names from the index, e.g. index 3 gives "action_3_success_id", and reads
    /// their ids by reflection from the generated resource ID class. The layout must define all
    /// seven for each index, or GetField returns null and the cast throws. Each status then makes
    /// exactly one of the seven views visible.
    /// </summary>
    public static void LayoutUpdateTriggerStatus(int widgetIndex, WidgetTriggerStatusEnum statusEnum, RemoteViews remoteViews)
    {
        string statusSpinnerName = $"action_{widgetIndex}_progress_id";
        string initIconName = $"action_{widgetIndex}_init_id";
        string regularIconName = $"action_{widgetIndex}_icon_id";
        string successIconName = $"action_{widgetIndex}_success_id";
        string failIconName =  $"action_{widgetIndex}_fail_id";
        string cancelledIconName =  $"action_{widgetIndex}_cancelled_id";
        string touchIconName =  $"action_{widgetIndex}_touch_id";
        
        int statusSpinnerId = (int)typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Id).GetField(statusSpinnerName).GetValue(null);
        int initIconId = (int)typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Id).GetField(initIconName).GetValue(null);
        int regularIconId = (int)typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Id).GetField(regularIconName).GetValue(null);
        int successIconId = (int)typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Id).GetField(successIconName).GetValue(null);
        int failIconId = (int)typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Id).GetField(failIconName).GetValue(null);
        int cancelledIconId = (int)typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Id).GetField(cancelledIconName).GetValue(null);
        int touchIconId = (int)typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.Id).GetField(touchIconName).GetValue(null);
        
        switch (statusEnum)
        {
            case WidgetTriggerStatusEnum.Initializing:
                remoteViews.SetViewVisibility(initIconId, ViewStates.Visible);
                remoteViews.SetViewVisibility(statusSpinnerId, ViewStates.Gone);
                remoteViews.SetViewVisibility(regularIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(successIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(failIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(cancelledIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(touchIconId, ViewStates.Gone);
                break;
            case WidgetTriggerStatusEnum.Pending:
                remoteViews.SetViewVisibility(statusSpinnerId, ViewStates.Visible);
                remoteViews.SetViewVisibility(initIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(regularIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(successIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(failIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(cancelledIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(touchIconId, ViewStates.Gone);
                break;
            case WidgetTriggerStatusEnum.WaitingForDoubleTap:
                remoteViews.SetViewVisibility(touchIconId, ViewStates.Visible);
                remoteViews.SetViewVisibility(statusSpinnerId, ViewStates.Gone);
                remoteViews.SetViewVisibility(initIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(regularIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(successIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(failIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(cancelledIconId, ViewStates.Gone);
                break;
            case WidgetTriggerStatusEnum.Success:
                remoteViews.SetViewVisibility(successIconId, ViewStates.Visible);
                remoteViews.SetViewVisibility(regularIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(statusSpinnerId, ViewStates.Gone);
                remoteViews.SetViewVisibility(initIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(failIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(cancelledIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(touchIconId, ViewStates.Gone);
                break;
            case WidgetTriggerStatusEnum.Fail:
                remoteViews.SetViewVisibility(failIconId, ViewStates.Visible);
                remoteViews.SetViewVisibility(regularIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(statusSpinnerId, ViewStates.Gone);
                remoteViews.SetViewVisibility(initIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(successIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(cancelledIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(touchIconId, ViewStates.Gone);
                break;
            case WidgetTriggerStatusEnum.Cancelled:
                remoteViews.SetViewVisibility(cancelledIconId, ViewStates.Visible);
                remoteViews.SetViewVisibility(regularIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(statusSpinnerId, ViewStates.Gone);
                remoteViews.SetViewVisibility(initIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(successIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(failIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(touchIconId, ViewStates.Gone);
                break;
            // Covers Idle and any other status: only the regular trigger icon is shown.
            default:
                remoteViews.SetViewVisibility(regularIconId, ViewStates.Visible);
                remoteViews.SetViewVisibility(initIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(statusSpinnerId, ViewStates.Gone);
                remoteViews.SetViewVisibility(successIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(failIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(cancelledIconId, ViewStates.Gone);
                remoteViews.SetViewVisibility(touchIconId, ViewStates.Gone);
                break;
        }
    }

    /// <summary>
    /// Binding is not supported; the service is only started through intents.
    /// </summary>
    public override global::Android.OS.IBinder OnBind(global::Android.Content.Intent intent)
    {
        return null;
    }
}
