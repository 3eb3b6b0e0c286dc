// Stands in for the access-sharing API (AccessSharingService posts to https://sharing-{za|au}.example:4446/api/...):
// shares of a device from its owner to users named by phone number (a user is given only their own entry of a
// share), their acceptance, revocation and trigger counts, the check of each activation against the share (count,
// validity period, weekly time windows) and the access log.
// A client whose copy of the share or of its own entry is older than the server's is told RefreshRequired.
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Server;

sealed class SharingApi(Store store)
{
    sealed record AddRequest(SharedAccess SharedAccess);
    sealed record NumberRequest(string Number);
    sealed record AcceptRequest(Guid Guid, bool Accepted, string AcceptingNumber, DateTime? LastModifiedDateUtc,
        string OneSignalPlayerId, int PreferredLanguage, int? AppBuildTypeEnum);
    sealed record DeleteRequest(Guid AccessToDeleteGuid);
    sealed record RevokeRequest(Guid AccessShareId, DateTime RevokedDateUtc, bool Revoke);
    sealed record DeleteUserRequest(Guid SharedAccessGuid, string NumberToRemove);
    sealed record RefreshTriggersRequest(Guid SharedAccessGuid, string UserNumber, DateTime UserLastModifiedDateUtc);
    sealed record PermissionRequest(ShareDeviceType ShareDeviceType, string UserNumber, int UltraDeviceId, string SmartSerialNumber);
    sealed record LogsRequest(Guid AccessGuid, DateTime? FilterStartTimeUtc);
    sealed record PreviousTrigger(DateTime TimestampUtc, string RequestingNumber, int? TriggerId, string TriggerName, AccessLogResult Result);
    sealed record ActivationRequest(PreviousTrigger PreviousTrigger, Guid AccessGuid, DateTime? Timestamp, string RequestingNumber,
        DateTime? SharedAccessLastModifiedDateUtc, DateTime? UserSharedAccessLastModifiedDateUtc, int? TriggerId, string TriggerName);
    sealed record DeviceResultRequest(Guid AccessGuid, DateTime ActivationTimestampUtc, string RequestingNumber, int? TriggerId,
        string TriggerName, AccessLogResult Result);

    public void Map(IEndpointRouteBuilder api)
    {
        api.Post<AddRequest>("/AccessSharing/AddOrUpdateAccess", request => request.SharedAccess?.Guid is { } guid && guid != Guid.Empty
            ? store.Change(state => AddOrUpdate(state, request.SharedAccess)) : Results.BadRequest());
        api.Post<NumberRequest>("/AccessSharing/GetAccessesByUserNumber", request => store.Read(state => Api.Snapshot(new
        {
            SharedAccesses = state.SharedAccesses.Where(s => s.Owner?.User?.Number == request.Number || s.UserOf(request.Number) is { Removed: not true })
                .Select(s => SeenBy(s, request.Number))
        })));
        api.Post<AcceptRequest>("/AccessSharing/AcceptAccessShare", request => Update(request.Guid, share =>
        {
            if (share.UserOf(request.AcceptingNumber) is not { } user)
                return false;
            user.Accepted = request.Accepted;
            user.User.OneSignalPlayerId = request.OneSignalPlayerId;
            user.User.PreferredLanguage = request.PreferredLanguage;
            user.User.AppBuildTypeEnum = request.AppBuildTypeEnum;
            user.User.LastModifiedDateUtc = share.LastModifiedDateUtc = request.LastModifiedDateUtc ?? DateTime.UtcNow;
            return true;
        }));
        api.Post<DeleteRequest>("/AccessSharing/DeleteSharedAccess", request =>
            store.Change(state => state.SharedAccesses.RemoveAll(s => s.Guid == request.AccessToDeleteGuid)) > 0 ? Results.Ok() : Results.NotFound());
        api.Post<RevokeRequest>("/AccessSharing/RevokeOrReinstateAccessShare", request => Update(request.AccessShareId, share =>
        {
            share.AccessRevoked = request.Revoke;
            share.AccessRevokedDateUtc = request.Revoke ? request.RevokedDateUtc : null;
            share.LastModifiedDateUtc = request.RevokedDateUtc;
            return true;
        }));
        api.Post<DeleteUserRequest>("/AccessSharing/DeleteUserFromSharedAccess", request => Update(request.SharedAccessGuid, share =>
        {
            if (share.UserOf(request.NumberToRemove) is not { } user)
                return false;
            user.Removed = true;
            user.RemovedDateUtc = share.LastModifiedDateUtc = DateTime.UtcNow;
            return true;
        }));
        api.Post<RefreshTriggersRequest>("/AccessSharing/RefreshUserTriggers", request => Update(request.SharedAccessGuid, share =>
        {
            if (share.UserOf(request.UserNumber) is not { } user)
                return false;
            user.CurrentTriggerCount = 0;
            user.User.LastModifiedDateUtc = request.UserLastModifiedDateUtc;
            return true;
        }));
        api.Post<PermissionRequest>("/PermissionToShare/CheckPermissionToShareAccess", request =>
            Api.Json(new { IsPermitted = store.Read(state => MayShare(state, request)) }));
        api.Post<LogsRequest>("/AccessLog/GetAccessLogsByShareGuid", request => store.Read(state => Api.Snapshot(new
        {
            AccessLogs = state.AccessLogs.Where(l => l.AccessGuid == request.AccessGuid && !(l.TimeStampUtc < request.FilterStartTimeUtc))
                .OrderByDescending(l => l.TimeStampUtc)
        })));
        api.Post<ActivationRequest>("/Activation/SendActivation", request => store.Change(state => SendActivation(state, request)));
        api.Post<DeviceResultRequest>("/Activation/ActivationDeviceResult", request => store.Change(state =>
        {
            var share = state.SharedAccesses.FirstOrDefault(s => s.Guid == request.AccessGuid);
            var log = FindLog(state, request.AccessGuid, request.RequestingNumber, request.ActivationTimestampUtc);
            if (log == null)
                return Results.NotFound();
            SetResult(share, log, request.Result);
            return Results.Ok();
        }));
    }

    /// <summary>The share as the number sees it: its owner with every user, a user with only their own entry.</summary>
    static object SeenBy(SharedAccess share, string number)
    {
        if (share.Owner?.User?.Number == number)
            return share;
        var seen = JsonSerializer.SerializeToNode(share, Api.Wire);
        seen["Users"] = JsonSerializer.SerializeToNode(new[] { share.UserOf(number) }, Api.Wire);
        return seen;
    }

    /// <summary>Runs a change on a stored share: 404 without the share, 400 when the change does not apply.</summary>
    IResult Update(Guid guid, Func<SharedAccess, bool> change) => store.Change(state =>
        state.SharedAccesses.FirstOrDefault(s => s.Guid == guid) is not { } share ? Results.NotFound()
        : change(share) ? Results.Ok() : Results.BadRequest());

    /// <summary>
    /// The owner's copy replaces the stored one, except what the users hold themselves: their acceptance, trigger
    /// counts and own details stay as the server has them.
    /// </summary>
    static IResult AddOrUpdate(State state, SharedAccess share)
    {
        var stored = state.SharedAccesses.FirstOrDefault(s => s.Guid == share.Guid);
        foreach (var user in share.Users ?? [])
        {
            if (stored?.UserOf(user.User?.Number) is not { } known)
                continue;
            (user.Accepted, user.CurrentTriggerCount, user.User) = (known.Accepted, known.CurrentTriggerCount, known.User);
        }
        share.CreatedDateUtc = stored?.CreatedDateUtc ?? share.CreatedDateUtc ?? DateTime.UtcNow;
        share.LastModifiedDateUtc ??= DateTime.UtcNow;
        state.SharedAccesses.Remove(stored);
        state.SharedAccesses.Add(share);
        return Results.Ok();
    }

    /// <summary>An Ultra device is shared by its users; a Smart device by anyone but those holding it through a share.</summary>
    static bool MayShare(State state, PermissionRequest request) => request.ShareDeviceType == ShareDeviceType.Ultra
        ? state.GsmDevices.Any(d => d.DeviceId == request.UltraDeviceId && d.Users.Any(u => u.Number == request.UserNumber))
        : !state.SharedAccesses.Any(s => s.ShareDeviceType == ShareDeviceType.Smart && s.SmartSerialNumber == request.SmartSerialNumber
            && s.Owner?.User?.Number != request.UserNumber && s.UserOf(request.UserNumber) is { Removed: not true });

    IResult SendActivation(State state, ActivationRequest request)
    {
        var share = state.SharedAccesses.FirstOrDefault(s => s.Guid == request.AccessGuid);
        if (share == null)
            return Answer(ActionResponse.AccessRevoked);
        // The outcome of the trigger before, in case its own report did not arrive.
        if (request.PreviousTrigger is { Result: not AccessLogResult.Invalid } previous
            && FindLog(state, share.Guid, previous.RequestingNumber, previous.TimestampUtc) is { AccessLogResult: AccessLogResult.Invalid } previousLog)
            SetResult(share, previousLog, previous.Result);

        var now = request.Timestamp ?? DateTime.UtcNow;
        var user = share.UserOf(request.RequestingNumber);
        var (response, result) = Check(share, user, DateTime.UtcNow);
        // The share's changes ask for a refresh first; the user's own entry also moves with each counted use, which
        // their copy takes up at its next refresh.
        if (response == ActionResponse.Success && request.SharedAccessLastModifiedDateUtc != share.LastModifiedDateUtc)
            return Answer(ActionResponse.RefreshRequired);
        // An allowed trigger waits in the log for the device's result.
        Log(state, share, request.RequestingNumber, now, request.TriggerId, request.TriggerName,
            response == ActionResponse.Success ? AccessLogResult.Invalid : result);
        return Answer(response);
    }

    static IResult Answer(ActionResponse response) => Api.Json(new { Response = response });

    /// <summary>Whether the user may trigger the share's device now; the log result names the reason when not.</summary>
    public static (ActionResponse Response, AccessLogResult Result) Check(SharedAccess share, SharedAccessUser user, DateTime nowUtc)
    {
        if (user == null || user.Removed == true || share.AccessRevoked == true)
            return (ActionResponse.AccessRevoked, AccessLogResult.ManuallyRevoked);
        if (share.AccessRevokedByAdministrator == true)
            return (ActionResponse.AccessRevokedByAdministrator, AccessLogResult.ManuallyRevoked);
        if (share.Type == AccessType.TriggerCount && (user.CurrentTriggerCount ?? 0) >= share.MaximumTriggerCount)
            return (ActionResponse.AccessExpired, AccessLogResult.TriggersDepleted);
        if (share.Type is AccessType.TriggerCount or AccessType.TimeBased && (nowUtc < share.StartTimeUtc || nowUtc > share.EndTimeUtc))
            return (ActionResponse.AccessExpired, AccessLogResult.TimeBasedExpired);
        if (share.Type == AccessType.Repeating && !InTimeWindows(share, nowUtc))
            return (ActionResponse.AccessExpired, AccessLogResult.RepeatingTimeBarred);
        return (ActionResponse.Success, AccessLogResult.Success);
    }

    /// <summary>Inside a window of some collection (outside all its windows, for an inverted one), week after week.</summary>
    static bool InTimeWindows(SharedAccess share, DateTime nowUtc)
    {
        static TimeSpan InWeek(DateTime time) => TimeSpan.FromDays((int)time.ToUniversalTime().DayOfWeek) + time.ToUniversalTime().TimeOfDay;
        var now = InWeek(nowUtc);
        return (share.TimeWindowCollections ?? []).Any(collection => collection.IsInverted != (collection.TimeWindows ?? []).Any(window =>
        {
            var (start, end) = (InWeek(window.StartTimeUtc), InWeek(window.EndTimeUtc));
            return start <= end ? now >= start && now <= end : now >= start || now <= end;
        }));
    }

    /// <summary>The Ultra share of the device that the number has accepted and still holds.</summary>
    public static SharedAccess UltraShare(State state, int deviceId, string number) => state.SharedAccesses.FirstOrDefault(s =>
        s.ShareDeviceType == ShareDeviceType.Ultra && s.UltraDeviceId == deviceId && s.UserOf(number) is { Accepted: true, Removed: not true });

    public static AccessLog Log(State state, SharedAccess share, string number, DateTime timestampUtc, int? triggerId, string triggerName,
        AccessLogResult result)
    {
        var user = share.UserOf(number);
        var log = new AccessLog
        {
            Guid = Guid.NewGuid(), AccessGuid = share.Guid, SharedAccessId = user?.SharedAccessId, SharedAccessUserId = user?.UserId,
            Username = user?.Name ?? number, DeviceName = share.DeviceName, DeviceType = share.ShareDeviceType, RequestingNumber = number,
            TimeStampUtc = timestampUtc, AccessType = share.Type, TriggerId = triggerId ?? 0, TriggerName = triggerName, AccessLogResult = result
        };
        state.AccessLogs.Add(log);
        return log;
    }

    /// <summary>Records a trigger's outcome; a first success counts against a trigger-count share, a change of the user's entry.</summary>
    public static void SetResult(SharedAccess share, AccessLog log, AccessLogResult result)
    {
        if (result == AccessLogResult.Success && log.AccessLogResult != AccessLogResult.Success && share?.Type == AccessType.TriggerCount
            && share.UserOf(log.RequestingNumber) is { } user)
            (user.CurrentTriggerCount, user.User.LastModifiedDateUtc) = ((user.CurrentTriggerCount ?? 0) + 1, DateTime.UtcNow);
        log.AccessLogResult = result;
    }

    static AccessLog FindLog(State state, Guid accessGuid, string number, DateTime timestampUtc) =>
        state.AccessLogs.LastOrDefault(l => l.AccessGuid == accessGuid && l.RequestingNumber == number && l.TimeStampUtc == timestampUtc);
}
