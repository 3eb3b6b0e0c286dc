/*
 * Talks to the GSM server through one shared Post helper that adds the user's number and a device
 * id to every request. Configuration answers are merged into stored operators and their
 * activations, keeping what the user changed, and the rest of the app learns of changes only
 * through Prism events. IO state polls run as background loops, one per device id, each owned by a
 * CancellationTokenSource in a shared dictionary, so a newer poll or StopIoStatusPoll ends an
 * older one. Server failures surface as null results, false returns or offline events rather than
 * exceptions, except in the configuration refresh, which logs them.
 */
using LorviVio.Database;
using LorviVio.Enums;
using LorviVio.Enums.Activations;
using LorviVio.Events;
using LorviVio.Events.Gsm;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Models.IoStateModel;
using LorviVio.Models.Notification;
using LorviVio.Resources.LanguageResources;
using Newtonsoft.Json;
using Prism.Events;

namespace LorviVio.Services;

/// <summary>
/// Ultra (GSM) devices, reached through the user's regional server: each call posts the user's number,
/// the device id (-1: all devices) and its own fields to /api/Gsm/{endpoint} and reads a JSON answer.
/// Whether the server could be reached is published as NoConnectionEvent. Configurations become the
/// devices and their IOs in the database; status and IO states are published as events. Demo devices
/// never reach the server.
/// </summary>
public class GsmService(
    ILegacyApiService legacyApiService,
    IDatabaseService database,
    IUserRegistrationService userRegistrationService,
    IEventAggregator eventAggregator,
    ILoggerService loggerService) : IGsmService
{
    private const string GsmController = "Gsm";
    /// <summary>
    /// Poll cancellation per device id; a new poll for the same id replaces and cancels the old
    /// entry, and entries are never removed.
    /// </summary>
    private readonly System.Collections.Concurrent.ConcurrentDictionary<int, CancellationTokenSource> _ioStatusPolls = new();

    /// <summary>
    /// JSON shape of one device in the GetConfigurations answer, deserialised by Newtonsoft.Json by
    /// property name.
    /// </summary>
    private class DeviceConfiguration
    {
        public int DeviceId { get; set; }
        public string Name { get; set; }
        public GsmDeviceTypeEnum DeviceType { get; set; }
        public string Imei { get; set; }
        public int RefreshPermission { get; set; }
        public int DeviceAdmin { get; set; }
        public bool BlockNotifications { get; set; }
        public List<IoConfiguration> Ios { get; set; } = new();
    }

    /// <summary>
    /// One IO of a device as the server describes it; AddGSMDeviceTemplateDemoMode builds these by
    /// hand for demo devices.
    /// </summary>
    private class IoConfiguration
    {
        public int IoNumber { get; set; }
        public string Name { get; set; }
        public GsmActionTypeEnum Type { get; set; }
        public string OnStateName { get; set; }
        public string OffStateName { get; set; }
        public GsmImageEnum ButtonImageId { get; set; }
        public int OnStateColor { get; set; }
        public int OffStateColor { get; set; }
    }

    /// <summary>
    /// Only the Response field of the SendActivation answer is read.
    /// </summary>
    private class ActivationAnswer
    {
        public ActivationResponseEnum Response { get; set; }
    }

    /// <summary>
    /// Mute state per device as GetAndUpdateDeviceMuteStatus reads it from GetMuteStatus.
    /// </summary>
    private class MuteStatusAnswer
    {
        public List<DeviceMuteStatus> Devices { get; set; } = new();
    }

    private class DeviceMuteStatus
    {
        public int DeviceId { get; set; }
        public bool Muted { get; set; }
    }

    /// <summary>
    /// Returns the answer, or null when the server could not be reached or refused the request.
    /// </summary>
    private async Task<HttpResponseMessage> Post(string endpoint, int deviceId, object fields = null, int timeoutSeconds = 15)
    {
        // Number is null when no user is stored, and the request is still sent.
        var request = new Dictionary<string, object>
        {
            ["Number"] = (await userRegistrationService.GetUserAsync())?.Number,
            ["DeviceId"] = deviceId
        };
        // Every public property of the fields object becomes a key, so new { IoNumber = 3 } yields
        // Number, DeviceId and IoNumber = 3; a property named Number or DeviceId overwrites the
        // base value.
        foreach (var field in fields?.GetType().GetProperties() ?? [])
            request[field.Name] = field.GetValue(fields);

        var response = await legacyApiService.SendPostAsync(GsmController, request, endpoint, timeoutSeconds);
        // Published after every call, so any answer other than 503, success included, publishes
        // false.
        eventAggregator.GetEvent<NoConnectionEvent>().Publish(response.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable);
        return response.IsSuccessStatusCode ? response : null;
    }

    /// <summary>
    /// Null covers both a failed request and a body that deserialises to null; callers cannot tell
    /// these apart.
    /// </summary>
    private async Task<T> Post<T>(string endpoint, int deviceId, object fields = null, int timeoutSeconds = 15) where T : class
    {
        var response = await Post(endpoint, deviceId, fields, timeoutSeconds);
        return response == null ? null : JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Demo devices are included here; callers that must skip them filter again.
    /// </summary>
    private async Task<List<OperatorModel>> GetGsmDevices() =>
        (await database.GetOperatorsAsync()).Where(x => x.ProductType == ProductsEnum.GSM).ToList();

    /// <summary>
    /// Stores each device and its IOs as the server describes them. The device keeps its id in the app,
    /// and the IOs keep their favourites; with all devices requested, own devices the server no longer
    /// lists are removed (shared ones stay).
    /// </summary>
    public async Task RequestConfigurationsFromServer(int requestedDeviceId = -1)
    {
        // Any exception, from the request, deserialisation or the database, is logged and
        // swallowed, and then no events are published.
        try
        {
            // requestedDeviceId -1 asks for every device; any other id asks for that one device.
            var configurations = await Post<List<DeviceConfiguration>>("GetConfigurations", requestedDeviceId);
            if (configurations == null)
                return;

            // Demo devices are left out, so they are never matched, updated or removed by a server
            // answer.
            var devices = (await GetGsmDevices()).Where(x => !x.IsDemoOperator).ToList();
            foreach (var configuration in configurations)
            {
                // Devices are matched by the server's device id; the stored Uuid stays the app's
                // own key.
                var device = devices.FirstOrDefault(x => x.DeviceId == configuration.DeviceId);
                var isNew = device == null;
                // Only a new device gets a fresh Uuid and the default image, so an existing device
                // keeps its image.
                device ??= new OperatorModel { Uuid = Guid.NewGuid(), ImageUri = GsmDeviceImageMapper.Map(configuration.DeviceType) };
                device.DeviceId = configuration.DeviceId;
                // A stored device keeps its name, so a rename in the app survives every refresh.
                device.Name = isNew ? configuration.Name : device.Name;
                device.DeviceType = configuration.DeviceType;
                device.ProductCode = GsmDeviceTypeToProductCodeMapper.Map(configuration.DeviceType);
                device.Description = device.GetDescription();
                device.Imei = configuration.Imei;
                device.RefreshPermission = configuration.RefreshPermission;
                device.DeviceAdmin = configuration.DeviceAdmin;
                device.BlockNotifications = configuration.BlockNotifications;
                device.IoCount = configuration.Ios.Count;
                // Add and update are chosen by whether the device was found, so the same device id
                // is never stored twice by this loop.
                await (isNew ? database.AddOperatorAsync(device) : database.UpdateOperatorAsync(device));

                // The old IOs must be read before they are deleted, or ToActivation would lose the
                // user's names, icons, colours and favourites.
                var previousIos = await database.GetActivationsByOperatorGuidAsync(device.Uuid);
                await database.DeleteOperatorActivationsAsync(device.Uuid);
                foreach (var io in configuration.Ios)
                {
                    // IOs are matched by IoNumber, so an IO whose number changes on the server
                    // starts from the server defaults.
                    var previousIo = previousIos.FirstOrDefault(x => x.IoNumber == io.IoNumber);
                    await database.AddActivationAsync(ToActivation(device, io, previousIo));
                }
            }

            // Removal runs only for a full request, because a single-device answer lists one
            // device and would make every other one look deleted.
            if (requestedDeviceId == -1)
            {
                // A device is removed when it is not shared and no configuration in the answer has
                // its device id; its activations are deleted before the operator.
                foreach (var removedDevice in devices.Where(x => !x.IsSharedDevice && configurations.All(c => c.DeviceId != x.DeviceId)))
                {
                    await database.DeleteOperatorActivationsAsync(removedDevice.Uuid);
                    await database.DeleteOperatorAsync(removedDevice.Uuid);
                    eventAggregator.GetEvent<DeviceRemovedEvent>().Publish(removedDevice);
                }
            }

            // Published once per successful answer, even when nothing changed.
            eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
        }
        catch (Exception e)
        {
            loggerService.LogException("GsmService.RequestConfigurationsFromServer", e);
        }
    }

    /// <summary>
    /// An IO seen before keeps what the user customised (name, icon, colours) and its favourite.
    /// </summary>
    private static ActivationModel ToActivation(OperatorModel device, IoConfiguration io, ActivationModel previousIo) => new()
    {
        Name = previousIo?.Name ?? io.Name,
        IoName = io.Name,
        TriggerId = io.IoNumber,
        IoNumber = io.IoNumber,
        DeviceId = device.DeviceId,
        OperatorGuid = device.Uuid,
        OperatorName = device.Name,
        IsDemoOperator = device.IsDemoOperator,
        ProductType = ProductsEnum.GSM,
        Type = io.Type,
        OnStateName = io.OnStateName,
        OffStateName = io.OffStateName,
        ButtonImageId = previousIo?.ButtonImageId ?? (int)io.ButtonImageId,
        IconUri = previousIo?.IconUri ?? GsmActionImageMapper.Map(io.ButtonImageId),
        OnStateColor = previousIo?.OnStateColor ?? io.OnStateColor,
        OffStateColor = previousIo?.OffStateColor ?? io.OffStateColor,
        OnStateColorCustom = previousIo?.OnStateColorCustom ?? 0,
        OffStateColorCustom = previousIo?.OffStateColorCustom ?? 0,
        Favorite = previousIo?.Favorite ?? false,
        FavoriteIndex = previousIo?.FavoriteIndex ?? -1,
        State = ActionFrameState.Idle
    };

    /// <summary>
    /// Always publishes exactly one update; on failure Success is false and the status holds only
    /// the device id. Exceptions are not caught here.
    /// </summary>
    public async Task RequestDeviceStatus(int deviceId)
    {
        var deviceStatus = await Post<DeviceStatus>("GetDeviceStatus", deviceId);
        eventAggregator.GetEvent<DeviceStatusUpdateEvent>().Publish(new DeviceStatusUpdate
        {
            Success = deviceStatus != null,
            DeviceStatus = deviceStatus ?? new DeviceStatus { DeviceId = deviceId }
        });
    }

    /// <summary>
    /// The server switches the IO and answers with the outcome; a device it cannot reach is published
    /// as offline.
    /// </summary>
    public async Task<ActivationResponseEnum> SendActivation(int deviceId, int ioNumber, bool isDemoDevice = false, int gsmDeviceTimeout = 5)
    {
        // Demo devices report success at once without any request.
        if (isDemoDevice)
            return ActivationResponseEnum.ACTIVATION_OK;

        // The device timeout, 5 seconds by default, replaces Post's usual 15 so a tap gets an
        // answer quickly.
        var answer = await Post<ActivationAnswer>("SendActivation", deviceId, new { IoNumber = ioNumber }, gsmDeviceTimeout);
        // With no answer, the device's network state decides between a timeout and a missing
        // internet connection.
        if (answer == null)
            return Connectivity.NetworkAccess == NetworkAccess.Internet
                ? ActivationResponseEnum.ACTIVATION_TIMEOUT
                : ActivationResponseEnum.ACTIVATION_NO_INTERNET;

        if (answer.Response == ActivationResponseEnum.ACTIVATION_DEVICE_OFFLINE)
            eventAggregator.GetEvent<DeviceOfflineEvent>().Publish(deviceId);
        return answer.Response;
    }

    /// <summary>
    /// Reads the device's IO states every refreshPermission seconds (at least once) until stopped or
    /// the device is polled anew; each device has its own poll.
    /// </summary>
    public async Task StartIoStatusPoll(int deviceId, int currentRefreshPermission)
    {
        // A fresh source is registered before the demo check, so even a skipped poll cancels any
        // earlier poll of the same id.
        var poll = new CancellationTokenSource();
        _ioStatusPolls.AddOrUpdate(deviceId, poll, (_, previous) => { previous.Cancel(); return poll; });
        // Polling starts only for a stored device that is not demo; a missing device gives null,
        // which is not false, and returns as well.
        if ((await database.GetOperatorByIdAsync(deviceId))?.IsDemoOperator != false)
            return;

        // Fire and forget: the caller's task ends once the loop is started, and the loop's own
        // failures are not observed.
        _ = Task.Run(async () =>
        {
            do
            {
                var ioStates = await Post<Root>("GetIoStatus", deviceId);
                // Checked after the request, so an answer that arrives after cancellation is
                // dropped instead of published.
                if (poll.IsCancellationRequested)
                    return;
                if (ioStates != null)
                    eventAggregator.GetEvent<IoStatusUpdateEvent>().Publish(ioStates);
                else
                    eventAggregator.GetEvent<DeviceOfflineEvent>().Publish(deviceId);

                // Zero or a negative value means one read only; with 10 the device is read again
                // about 10 seconds after each answer.
                if (currentRefreshPermission <= 0)
                    return;
                try
                {
                    // Cancelling the token during the wait throws TaskCanceledException, which
                    // ends the loop.
                    await Task.Delay(TimeSpan.FromSeconds(currentRefreshPermission), poll.Token);
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            } while (true);
        });
    }

    /// <summary>
    /// Cancels every poll but leaves the entries; a later StartIoStatusPoll replaces its device's
    /// entry.
    /// </summary>
    public void StopIoStatusPoll()
    {
        foreach (var poll in _ioStatusPolls.Values)
            poll.Cancel();
    }

    /// <summary>
    /// True only when the server answered with a success status.
    /// </summary>
    public async Task<bool> RemoveUser(int deviceId) => await Post("RemoveUser", deviceId) != null;

    /// <summary>
    /// The balance comes back later as an airtime push notification.
    /// </summary>
    public async Task<bool> RequestAirtime(int deviceId) => await Post("RequestAirtime", deviceId) != null;

    /// <summary>
    /// Uses device id -1 for all devices.
    /// </summary>
    public async Task<bool> DeleteAllFromGweb() => await Post("DeleteAll", -1) != null;

    /// <summary>
    /// With the default id -1 the mute setting is sent for all devices.
    /// </summary>
    public async Task<bool> MuteNotifications(bool enable, int deviceId = -1) =>
        await Post("MuteNotifications", deviceId, new { Enable = enable }) != null;

    /// <summary>
    /// Returns the server's answer as is, without touching stored devices.
    /// </summary>
    public Task<NotificationMuteStatusResponseApiModel> GetDevicesMuteStatus() =>
        Post<NotificationMuteStatusResponseApiModel>("GetMuteStatus", -1);

    /// <summary>
    /// Takes each device's muted state from the server.
    /// </summary>
    public async Task<bool> GetAndUpdateDeviceMuteStatus()
    {
        // Same endpoint as GetDevicesMuteStatus but read into the private answer shape.
        var muteStatus = await Post<MuteStatusAnswer>("GetMuteStatus", -1);
        if (muteStatus == null)
            return false;

        foreach (var device in await GetGsmDevices())
        {
            var deviceMuteStatus = muteStatus.Devices.FirstOrDefault(x => x.DeviceId == device.DeviceId);
            // Devices missing from the answer or already in the same state are skipped, so only
            // changed devices are written.
            if (deviceMuteStatus == null || deviceMuteStatus.Muted == device.BlockNotifications)
                continue;
            device.BlockNotifications = deviceMuteStatus.Muted;
            await database.UpdateOperatorAsync(device);
        }
        return true;
    }

    /// <summary>
    /// A demo G-ULTRA or G-SPEAK ULTRA with a gate action, a pedestrian action and a gate status; its
    /// negative device id cannot match a device on the server.
    /// </summary>
    public async Task AddGSMDeviceTemplateDemoMode(bool isSpeakUltra)
    {
        var deviceType = isSpeakUltra ? GsmDeviceTypeEnum.GspeakUltra4G : GsmDeviceTypeEnum.Gultra4G;
        var device = new OperatorModel
        {
            Uuid = Guid.NewGuid(),
            IsDemoOperator = true,
            Name = LanguageResource.DemoDevice,
            DeviceId = -Random.Shared.Next(1, int.MaxValue),
            DeviceType = deviceType,
            ProductCode = GsmDeviceTypeToProductCodeMapper.Map(deviceType),
            ImageUri = GsmDeviceImageMapper.Map(deviceType),
            DeviceAdmin = 1,
            IoCount = 3
        };
        device.Description = device.GetDescription();
        await database.AddOperatorAsync(device);

        // IO 3 sets no image, so its ButtonImageId is the enum's default value; the three entries
        // match IoCount 3.
        IoConfiguration[] ios =
        [
            new() { IoNumber = 1, Name = "OpenCloseDescription", Type = GsmActionTypeEnum.Action, ButtonImageId = GsmImageEnum.GateOpen },
            new() { IoNumber = 2, Name = "PedestrianDescription", Type = GsmActionTypeEnum.Action, ButtonImageId = GsmImageEnum.GatePedestrian },
            new() { IoNumber = 3, Name = "IoStatus", Type = GsmActionTypeEnum.GateStatus, OnStateName = "Open", OffStateName = "Closed" }
        ];
        foreach (var io in ios)
            await database.AddActivationAsync(ToActivation(device, io, null));

        eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
    }
}
