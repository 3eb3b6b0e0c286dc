// Stands in for the GSM server behind the regional API: GsmService posts {Number, DeviceId (-1: all), ...} to
// https://api-{za|au}.example/api/Gsm/{endpoint}. The Ultra devices are simulated in the state (GsmDevices, see
// State.cs): a number listed in a device's Users operates it; a number holding an accepted Ultra share of the device
// may read it and, while the share allows (SharingApi.Check), operate it, each try going into the share's access log.
// An offline device answers what the app reads as offline (DEVICE_OFFLINE, or 504 for reads of its live state).
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Server;

sealed class GsmApi(Store store)
{
    sealed record GsmRequest(string Number, int DeviceId, int IoNumber, bool Enable);

    public void Map(IEndpointRouteBuilder gsm)
    {
        gsm.Post<GsmRequest>("/GetConfigurations", request =>
            Api.Json(store.Read(state => Devices(state, request).Select(device => Configuration(device, request.Number)).ToList())));
        gsm.Post<GsmRequest>("/GetDeviceStatus", request =>
            store.Read(state => Usable(state, request) is { } device ? Api.Json(Status(device)) : Results.NotFound()));
        gsm.Post<GsmRequest>("/SendActivation", request => store.Change(state => SendActivation(state, request)));
        gsm.Post<GsmRequest>("/GetIoStatus", request => store.Read(state => IoStatus(state, request)));
        gsm.Post<GsmRequest>("/RemoveUser", request =>
            store.Change(state => Device(state, request.DeviceId)?.Users.RemoveAll(u => u.Number == request.Number) > 0) ? Results.Ok() : Results.NotFound());
        gsm.Post<GsmRequest>("/RequestAirtime", request => store.Change(state => RequestAirtime(state, request)));
        gsm.Post<GsmRequest>("/DeleteAll", request =>
        {
            store.Change(state => state.GsmDevices.Sum(device => device.Users.RemoveAll(u => u.Number == request.Number)));
            return Results.Ok();
        });
        gsm.Post<GsmRequest>("/MuteNotifications", request => store.Change(state =>
        {
            var users = Devices(state, request).Select(device => device.Users.First(u => u.Number == request.Number)).ToList();
            users.ForEach(user => user.Muted = request.Enable);
            return users.Count > 0 || request.DeviceId == -1 ? Results.Ok() : Results.NotFound();
        }));
        gsm.Post<GsmRequest>("/GetMuteStatus", request => Api.Json(new
        {
            Devices = store.Read(state => Devices(state, request with { DeviceId = -1 })
                .Select(device => new { device.DeviceId, device.Users.First(u => u.Number == request.Number).Muted }).ToList())
        }));
    }

    static GsmDevice Device(State state, int deviceId) => state.GsmDevices.FirstOrDefault(d => d.DeviceId == deviceId);

    static bool IsUser(GsmDevice device, string number) => device.Users.Any(u => u.Number == number);

    /// <summary>The devices the number is a user of: all of them (DeviceId -1) or the one asked.</summary>
    static IEnumerable<GsmDevice> Devices(State state, GsmRequest request) =>
        state.GsmDevices.Where(d => IsUser(d, request.Number) && (request.DeviceId == -1 || d.DeviceId == request.DeviceId));

    /// <summary>The device asked, when the number is its user or holds an accepted share of it.</summary>
    static GsmDevice Usable(State state, GsmRequest request) => Device(state, request.DeviceId) is { } device
        && (IsUser(device, request.Number) || SharingApi.UltraShare(state, device.DeviceId, request.Number) != null) ? device : null;

    static object Configuration(GsmDevice device, string number) => new
    {
        device.DeviceId, device.Name, device.DeviceType, device.Imei, device.RefreshPermission,
        DeviceAdmin = device.Users.First(u => u.Number == number).Admin ? 1 : 0,
        BlockNotifications = device.Users.First(u => u.Number == number).Muted,
        Ios = device.Ios.OrderBy(io => io.IoNumber).Select(io => new
        {
            io.IoNumber, io.Name, io.Type, io.OnStateName, io.OffStateName, io.ButtonImageId, io.OnStateColor, io.OffStateColor
        }).ToList()
    };

    static object Status(GsmDevice device) => new
    {
        device.DeviceId, Number = device.SimNumber, device.Signal, device.Voltage, device.Antenna, device.Firmware,
        OnlineStatus = device.Online ? "Online" : "Offline"
    };

    static IResult IoStatus(State state, GsmRequest request)
    {
        var device = Usable(state, request);
        if (device == null)
            return Results.NotFound();
        if (!device.Online)
            return Results.StatusCode(StatusCodes.Status504GatewayTimeout);
        // IOList[n - 1] is IO n; a number with no IO reads as unknown.
        var count = device.Ios.Select(io => io.IoNumber).DefaultIfEmpty(0).Max();
        return Api.Json(new
        {
            device.DeviceId,
            IOList = Enumerable.Range(1, count).Select(n => new { IOStateID = device.Ios.FirstOrDefault(io => io.IoNumber == n)?.State ?? -1 }).ToList()
        });
    }

    static IResult SendActivation(State state, GsmRequest request)
    {
        var device = Device(state, request.DeviceId);
        if (device == null)
            return Results.NotFound();
        var share = IsUser(device, request.Number) ? null : SharingApi.UltraShare(state, device.DeviceId, request.Number);
        if (share == null && !IsUser(device, request.Number))
            return Answer(ActivationResponse.ACTIVATION_USER_NOT_AUTHENTICATED);

        var now = DateTime.UtcNow;
        var ioName = device.Ios.FirstOrDefault(io => io.IoNumber == request.IoNumber)?.Name;
        if (share != null && SharingApi.Check(share, share.UserOf(request.Number), now).Result is var refused and not AccessLogResult.Success)
        {
            SharingApi.Log(state, share, request.Number, now, request.IoNumber, ioName, refused);
            return Answer(refused switch
            {
                AccessLogResult.TriggersDepleted => ActivationResponse.ACTIVATION_COUNTER_EXCEEDED,
                AccessLogResult.RepeatingTimeBarred => ActivationResponse.ACTIVATION_TIME_BARRED,
                _ => ActivationResponse.ACCCESS_SHARE_EXPIRED
            });
        }

        var response = Switch(device, request.IoNumber);
        if (share != null)
        {
            var log = SharingApi.Log(state, share, request.Number, now, request.IoNumber, ioName, AccessLogResult.Invalid);
            SharingApi.SetResult(share, log, response switch
            {
                ActivationResponse.ACTIVATION_OK => AccessLogResult.Success,
                ActivationResponse.ACTIVATION_DEVICE_OFFLINE => AccessLogResult.DeviceOffline,
                _ => AccessLogResult.Failed
            });
        }
        return Answer(response);
    }

    /// <summary>An action pulses its output (its state stays); a latching action toggles it; inputs cannot be switched.</summary>
    static ActivationResponse Switch(GsmDevice device, int ioNumber)
    {
        if (!device.Online)
            return ActivationResponse.ACTIVATION_DEVICE_OFFLINE;
        var io = device.Ios.FirstOrDefault(i => i.IoNumber == ioNumber);
        switch (io?.Type)
        {
            case null:
                return ActivationResponse.ACTIVATION_TRIGGER_NOT_EXISTENT;
            case GsmActionType.Action:
                return ActivationResponse.ACTIVATION_OK;
            case GsmActionType.LatchingAction:
                io.State = io.State == 1 ? 0 : 1;
                return ActivationResponse.ACTIVATION_OK;
            default:
                return ActivationResponse.ACTIVATION_FAILED;
        }
    }

    /// <summary>The device is asked for its airtime balance; it is noted on the device.</summary>
    static IResult RequestAirtime(State state, GsmRequest request)
    {
        var device = Usable(state, request);
        if (device == null)
            return Results.NotFound();
        if (!device.Online)
            return Results.StatusCode(StatusCodes.Status504GatewayTimeout);
        device.AirtimeRequestedUtc = DateTime.UtcNow;
        return Results.Ok();
    }

    static IResult Answer(ActivationResponse response) => Api.Json(new { Response = response });
}
