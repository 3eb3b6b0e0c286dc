/*
 * Async contract for shared access records: it adds, updates, lists, accepts, revokes, reinstates
 * and deletes them, sends activations through them and reads their logs. Most operations report
 * success as Task<bool>. The payload getter is the only synchronous member.
 */
using DranoNoRemote.Models.AccessSharing.V1;
using LorviVio.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorviVio.Enums.AccessSharing;
using LorviVio.Enums.Activations;
using LorviVio.Models.AccessSharing;
using ActionResponseEnum = LorviVio.Enums.AccessSharing.ActionResponseEnum;

namespace LorviVio.Interfaces;

public interface IAccessSharingService
{
    Task<bool> AddOrUpdateSharedAccess(SharedAccessModel accessModel);
    Task<List<SharedAccessModel>> GetSharedAccesses();
    Task<bool> AcceptAccessShare(SharedAccessModel accessModel);
    /// <summary>
    /// Returns ActionResponseEnum, while ActivationDeviceResult takes the separate
    /// ActivationResponseEnum.
    /// </summary>
    Task<ActionResponseEnum> SendActivation(SharedAccessModel accessModel, int triggerId, OperatorModel operatorModel = null);
    Task ActivationDeviceResult(SharedAccessModel accessModel, ActivationResponseEnum result);
    Task<bool> DeleteSharedAccess(Guid sharedAccessGuid);
    /// <summary>
    /// One method covers both directions, chosen by the revoke flag.
    /// </summary>
    Task<bool> RevokeOrReinstateSharedAccess(SharedAccessModel accessModel, bool revoke);
    Task<bool> CheckPermissionToShareAccess(OperatorModel device);
    SharedAccessPayloadV1 GetAccessPayload(SharedAccessModel sharedAccess);
    Task GenerateWelcomeMessage();
    Task<bool> DeleteMyUserFromSharedAccess(SharedAccessModel sharedAccessModel, SharedAccessUserModel sharedUser);
    Task<bool> RefreshTriggerCount(Guid editingAccessGuid, string userNumber);
    Task<List<AccessLogModel>> GetAccessLogs(Guid accessModelGuid, AccessLogsPeriodSelectionEnum requestPeriod);
    Task SetPrefferedLanguage();
    Task<bool> HasUnacceptedAccessSharesAsync();
}
