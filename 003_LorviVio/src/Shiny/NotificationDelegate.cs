/*
 * Handles taps and replies on notifications, sorted by channel. Geofence notifications from either
 * geofence channel carry a serialized GeoFenceModel that is handed to a background job. That job
 * runs each trigger's activation in turn, picking the GSM service or the background mediator by
 * the operator's product type, and posts a progress and a result notification for each trigger. A
 * reply on the security PIN channel is stored in a field and then checked by a separate job
 * against the configured PIN. The outcome is published as a
 * BackgroundPinAuthenticationResultEvent. OnEntry writes the shared instance fields and the jobs
 * read them.
 */
using LorviVio.Database;
using LorviVio.Enums.Activations;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models.GeoFences;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Newtonsoft.Json;
using Prism.Events;
using Prism.Ioc;
using Shiny.Jobs;
using Shiny.Notifications;

namespace LorviVio.Shiny;

internal class NotificationDelegate : INotificationDelegate
{
    INotificationManager notificationManager;
    IJobManager jobManager;
    IEventAggregator _eventAggregator;
    readonly IUserAuthenticationService _userAuthenticationService;
    /// <summary>
    /// These fields carry data from OnEntry into the job it starts. A later PIN response
    /// overwrites the PIN before or while a job reads it.
    /// </summary>
    private GeoFenceModel? _geoFenceModel;
    /// <summary>
    /// Held while a job assigns _geoFenceModel and runs GeoFenceTriggerTask up to its first await.
    /// </summary>
    private readonly object _geoFenceLock = new();
    /// <summary>
    /// Set by OnEntry from the PIN reply and reset to empty by PinEntered after each check.
    /// </summary>
    private string _enteredPin;

    public NotificationDelegate(INotificationManager notificationManager, IJobManager jobManager, IEventAggregator eventAggregator, IUserAuthenticationService userAuthenticationService)
    {
        this.notificationManager = notificationManager;
        this.jobManager = jobManager;
        this._eventAggregator = eventAggregator;
        this._userAuthenticationService = userAuthenticationService;
    }

    /// <summary>
    /// Dispatches on the notification's channel; responses on any other channel are ignored.
    /// </summary>
    public async Task OnEntry(NotificationResponse response)
    {
        var channel = response.Notification.Channel;

        switch (channel)
        {
            case "com.velnevel.dranonoremote.geofencev2":
                {
                    // Handle responses from the Geo Fence.
                    switch (response.ActionIdentifier)
                    {
                        // A null action identifier comes from a tap on the notification body,
                        // handled the same as the geofencetrigger action; any other action
                        // identifier does nothing.
                        case null:
                        case "geofencetrigger":
                            {
                                // Get payload to process geofence trigger.
                                if (response.Notification.Payload == null)
                                {
                                    return;
                                }

                                var geoFenceModel = JsonConvert.DeserializeObject<GeoFenceModel>(response.Notification.Payload["GeoFencePayload"]);
                                // The lambda captures this response's model, which reaches the
                                // shared field only inside RunGeoFenceTriggerTask.
                                this.jobManager.RunTask("com.velnevel.dranonoremote.geofencetriggerjob", ct => RunGeoFenceTriggerTask(geoFenceModel, ct));
                                break;
                            }
                    }
                    break;
                }
            case "com.velnevel.dranonoremote.securitypin":
                {
                    // A reply with no text becomes an empty string, which then matches only if the
                    // configured PIN is also empty.
                    _enteredPin = response.Text ?? "";
                    this.jobManager.RunTask("com.velnevel.dranonoremote.pinenteredjob", PinEntered);
                    break;
                }
            // Handled like the Android geofence channel, but without checking the action
            // identifier, so any response with a payload starts the job.
            case "com.velnevel.dranonoremote.iosGeoFence":
                {
                    // Get payload to process geofence trigger.
                    if (response.Notification.Payload == null)
                    {
                        return;
                    }

                    var iosGeoFenceModel = JsonConvert.DeserializeObject<GeoFenceModel>(response.Notification.Payload["GeoFencePayload"]);
                    this.jobManager.RunTask("com.velnevel.dranonoremote.geofencetriggerjob", ct => RunGeoFenceTriggerTask(iosGeoFenceModel, ct));
                    break;
                }
        }
    }

    /// <summary>
    /// Publishes true only when the entered text equals the configured PIN by ordinal string
    /// equality, and false otherwise, then clears the stored entry.
    /// </summary>
    private async Task PinEntered(CancellationToken cancellationToken)
    {
        var authConfig = await _userAuthenticationService.GetAuthenticationConfiguration();
        if (authConfig.Pin == _enteredPin)
        {
            _eventAggregator.GetEvent<BackgroundPinAuthenticationResultEvent>().Publish(true);
        }
        else
        {
            _eventAggregator.GetEvent<BackgroundPinAuthenticationResultEvent>().Publish(false);
        }

        _enteredPin = "";
    }

    /// <summary>
    /// Copies the model into _geoFenceModel and returns the trigger work as a task that may still
    /// be running when the lock is released.
    /// </summary>
    private Task RunGeoFenceTriggerTask(GeoFenceModel? geoFenceModel, CancellationToken cancellationToken)
    {
        // GeoFenceTriggerTask reads the field before its first await, so it is read under the lock.
        lock (_geoFenceLock)
        {
            _geoFenceModel = geoFenceModel;
            return GeoFenceTriggerTask(cancellationToken);
        }
    }

    /// <summary>
    /// Runs the model's triggers one after another and stops at the first trigger that
    /// ProcessResult reports as unsuccessful. Example: for triggers A, B and C where B times out, A
    /// reports sent, B reports timed out and C never runs.
    /// </summary>
    private async Task GeoFenceTriggerTask(CancellationToken cancellationToken)
    {
        try
        {
            // A payload that deserialized to null ends the job without any notification.
            if (_geoFenceModel == null)
            {
                return;
            }

            // Services are resolved from the global Prism container each time the job runs.
            var appContainer = ContainerLocator.Container;
            var backgroundMediatorService = appContainer.Resolve<IBackgroundMediatorService>();

            foreach (var geoFenceTrigger in _geoFenceModel.GeoFenceTriggers)
            {
                // A pending notification naming the device and trigger is posted before each
                // activation.
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.ActionPending}: {geoFenceTrigger.DeviceName} - {LanguageHelpers.Translate(geoFenceTrigger.TriggerName)}");

                var operatorDatabase = appContainer.Resolve<IDatabaseService>();
                var operators = await operatorDatabase.GetOperatorByGuidAsync(geoFenceTrigger.OperatorGuid);

                ActivationResponseEnum activationResponse;
                // An operator Guid with no stored operator counts as a failed activation and so
                // stops the loop.
                if (operators == null)
                {
                    activationResponse = ActivationResponseEnum.ACTIVATION_FAILED;
                }
                else if (operators.ProductType == Enums.ProductsEnum.GSM)
                {
                    var gsmService = appContainer.Resolve<IGsmService>();
                    // The GSM service is passed 5 as its repetition count.
                    const int numberOfRepetitions = 5;
                    activationResponse = await gsmService.SendActivation(
                        operators.DeviceId,
                        geoFenceTrigger.TriggerId,
                        operators.IsDemoOperator,
                        numberOfRepetitions);
                }
                else
                {
                    // Other product types go through the background mediator, using the operator
                    // Guid and trigger id.
                    activationResponse = await backgroundMediatorService.PerformActivationAsync(
                        geoFenceTrigger.OperatorGuid,
                        geoFenceTrigger.TriggerId);

                    // On iOS when running a background task the web integration seems to cancel the request. Trying again usually works.
                    if (PlatformHardware.IsIos()
                        && (activationResponse == ActivationResponseEnum.ACTIVATION_CANCELLATION_REQUESTED
                            || activationResponse == ActivationResponseEnum.ACTIVATION_TIMEOUT))
                    {
                        // Only one retry is made, and its result replaces the first whatever it
                        // is.
                        await Task.Delay(500);
                        activationResponse = await backgroundMediatorService.PerformActivationAsync(
                            geoFenceTrigger.OperatorGuid,
                            geoFenceTrigger.TriggerId);
                    }
                }

                // Process the response:
                var processResponse = await ProcessResult(activationResponse);
                // A false result ends the job; ProcessResult has already sent the matching
                // notification.
                if (!processResponse)
                {
                    return;
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"GEOFENCE Exception: {ex}");
            await SendNotification($"{LanguageResource.Exception}", ex.Message);
        }
    }

    /// <summary>
    /// Turns an activation result into a user notification and returns whether the trigger loop may
    /// continue. Only ACTIVATION_OK returns true.
    /// </summary>
    private async Task<bool> ProcessResult(ActivationResponseEnum activationResponse)
    {
        switch (activationResponse)
        {
            case ActivationResponseEnum.ACTIVATION_OK:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.ActionSent}");
                return true;
            }
            case ActivationResponseEnum.ACTIVATION_TIMEOUT:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.TimedOut}");
                return false;
            }
            case ActivationResponseEnum.ACTIVATION_FAILED:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.ActionFailed}");
                return false;
            }
            case ActivationResponseEnum.ACTIVATION_CANCELLATION_REQUESTED:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.ActionCancelled}");
                return false;
            }
            case ActivationResponseEnum.ACTIVATION_DEVICE_OFFLINE:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.GwebDeviceOffline}");
                return false;
            }
            case ActivationResponseEnum.ACTIVATION_NO_INTERNET:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.InternetAccessRequired}");
                return false;
            }
            case ActivationResponseEnum.ACTIVATION_TIME_BARRED:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.FailedTimeBarred}");
                return false;
            }
            case ActivationResponseEnum.ACTIVATION_CONFIGURATION_MISMATCH:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.UpdatingConfiguration}");
                return false;
            }
            // Any other value gets the generic unable-to-perform text and stops the loop.
            default:
            {
                await SendNotification($"{LanguageResource.GeoAction}", $"{LanguageResource.UnableToPerformAction}");
                return false;
            }
        }
    }

    /// <summary>
    /// Posts a notification with only a title and message; no channel or payload is set here.
    /// </summary>
    private async Task SendNotification(string title, string message)
    {
        var notification = new Notification
        {
            Title = title,
            Message = message,
        };
        await notificationManager.Send(notification);
    }
}
