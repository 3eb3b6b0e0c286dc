/*
 * Keeps visitor access shares in step between a remote web API and the local database, and sends
 * activations for shared devices. Each public operation posts a request model through the legacy
 * API service. Only after a success status does it write the matching change to the database and
 * publish Prism events so listeners refresh. Share payloads are JSON stored on the share and
 * decoded by GetAccessPayload. The last activation for each share is kept in MAUI Preferences, so
 * SendActivation must run before ActivationDeviceResult for the same share. Most methods log and
 * swallow exceptions, returning a failure value such as false, null or an empty list.
 */
using System.Text;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Mapster;
using Microsoft.Maui.Storage;
using LorviVio.Firmware.Enums;
using DranoNoRemote.Models.AccessSharing.V1;
using LorviVio.Database;
using LorviVio.Database.Models.V2;
using LorviVio.Enums;
using LorviVio.Enums.AccessSharing;
using LorviVio.Enums.Activations;
using LorviVio.Events;
using LorviVio.Events.AccessSharing;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.AccessSharing.ApiModels;
using LorviVio.Resources.LanguageResources;
using LorviVio.Utilities;
using Newtonsoft.Json;
using Prism.Events;
using HttpResponseMessage = System.Net.Http.HttpResponseMessage;
using OperatorModel = LorviVio.Models.OperatorModel;

namespace LorviVio.Services
{
    /// <summary>
    /// Holds no share data itself apart from the cached preferred language; everything else is read
    /// and written through the database, the API service and Preferences.
    /// </summary>
    public class AccessSharingService : IAccessSharingService
    {
        /// <summary>
        /// Payload format version this code can decode; GetAccessPayload throws for a share whose
        /// Version differs from it.
        /// </summary>
        public static readonly int AccessSharingVersion = 1;
        private readonly ILegacyApiService _webApiService;
        private readonly IDatabaseService _database;
        private readonly IAlertService _alertService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUserRegistrationService _registrationService;
        private readonly ICustomToastService _toastService;
        private readonly ITaskManager _taskManager;
        private readonly IDataRemapService _dataRemapService;
        private readonly ILoggerService _loggerService;
        /// <summary>
        /// Filled from stored settings by SetPrefferedLanguage. AcceptAccessShare sends it with an
        /// acceptance, and GenerateWelcomeMessage uses it to pick which link to share.
        /// </summary>
        private LanguageTranslationEnum _preferredLanguage;
        
        public AccessSharingService(ILegacyApiService webApiService, IDatabaseService database, IAlertService alertService, 
            IEventAggregator eventAggregator, IUserRegistrationService registrationService, ICustomToastService toastService, 
            ITaskManager taskManager, IDataRemapService dataRemapService, ILoggerService loggerService)
        {
            _loggerService = loggerService;
            _webApiService = webApiService;
            _database = database;
            _alertService = alertService;
            _eventAggregator = eventAggregator;
            _registrationService = registrationService;
            _toastService = toastService;
            _taskManager = taskManager;
            _dataRemapService = dataRemapService;
            // The returned task is not awaited, so the constructor returns before the language has
            // been read from the database.
            SetPrefferedLanguage();
        }
        
        
        /// <summary>
        /// Posts the share to the server and mirrors it into the local database only when the
        /// status code reports success. A non-success status or any exception yields false.
        /// </summary>
        public async Task<bool> AddOrUpdateSharedAccess(SharedAccessModel accessModel)
        {
            try
            {
                // The whole share model is wrapped as-is in the request body.
                var request = new AddAccessShareRequestModel
                {
                    SharedAccess = accessModel,
                };
                
                //Send data to API
                var response = await _webApiService.SendAccessSharingPostAsync("AccessSharing", request, "AddOrUpdateAccess");
                
                if(response.IsSuccessStatusCode)
                {
                    //Update local database with Shared Access
                    await _database.AddOrUpdateSharedAccessAsync(accessModel);

                    // Published after the local save, so listeners read the new state.
                    _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Publish();

                    return true;
                }
                
            }
            catch (Exception e)
            {
                _loggerService.LogException("Add Or Update Shared Access:", e);
                Console.WriteLine(e);
            }

            return false;
        }
        
        
        /// <summary>
        /// Reconciles local shares with the server's list for the registered user and returns the
        /// reloaded local list. Returns null when the request fails, the body deserializes to null
        /// or an exception occurs. Local shares missing from the server are deleted first; server
        /// shares are then added, or overwritten when their timestamps show a change.
        /// </summary>
        public async Task<List<SharedAccessModel>> GetSharedAccesses()
        {
            try
            {
                var user = await _registrationService.GetUserAsync();
                
                var response = await _webApiService.SendAccessSharingPostAsync("AccessSharing", new GetAccessesRequestModel
                {
                    Number = user.Number,
                }, "GetAccessesByUserNumber");
                
                if(!response.IsSuccessStatusCode)
                {
                    return null;
                }
                var responseContent = await response.Content.ReadAsStringAsync();
                // NullValueHandling.Ignore leaves properties at their defaults where the JSON
                // holds null.
                var deserializedAccesses = JsonConvert.DeserializeObject<GetAccessesResponseModel>(responseContent, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                // Set only when an existing local share is overwritten; newly added shares publish
                // AccessShareUpdatedEvent instead.
                var sharedAccessesUpdated = false;
                var localSharedAccesses = await _database.GetSharedAccessesAsync();
                
                // A local share whose Guid is absent from the server list is removed. For example,
                // local A and B against server B and C deletes A, and C is added below.
                foreach (var localShare in localSharedAccesses)
                {
                    if (deserializedAccesses.SharedAccesses.Any(x => x.Guid == localShare.Guid) == false)
                    {
                        await _database.DeleteSharedAccessAsync(localShare.Guid);
                    }
                }
                
                
                // Server shares are processed only when the body deserialized to an object;
                // otherwise the method falls through and returns null.
                if (deserializedAccesses != null)
                {
                    foreach (var access in deserializedAccesses.SharedAccesses)
                    {
                        var localShare = await _database.GetSharedAccessByGuidAsync(access.Guid);

                        // Unknown share: stored as received. Its device is also saved locally when
                        // the registered user is listed, has accepted, and the share type is
                        // Smart.
                        if (localShare == null)
                        {
                            await _database.AddOrUpdateSharedAccessAsync(access);

                            //Add Local Accesses
                            try
                            {
                                var registeredUserNumber = user.Number;
                                var userShared = access.Users.FirstOrDefault(x => x.User.Number == registeredUserNumber);

                                if (userShared != null && userShared.Accepted && access.ShareDeviceType == ShareDeviceTypeEnum.Smart)
                                {
                                    // Operator and activations come from the share's JSON payload.
                                    // The operator is tagged as shared with the share Guid before
                                    // saving.
                                    var payload = GetAccessPayload(access);
                                    payload.Operator.IsSharedDevice = true;
                                    payload.Operator.SharedAccessGuid = access.Guid;

                                    await _database.SaveSharedAccessAsync(payload.Operator, payload.Activations);
                                }
                            }
                            catch (Exception e)
                            {
                                // A payload failure is logged without stopping the loop; the share
                                // itself has already been stored and the update event still fires.
                                _loggerService.LogException("Add Local Shares:", e);
                                Console.WriteLine(e);
                            }

                            _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Publish();
                        }
                        else
                        {
                            // Existing share: both share timestamps must be non-null, otherwise
                            // nothing is done for it. If the share timestamps are equal and this
                            // user's entry timestamps are also equal, the share is skipped.
                            // Differing share timestamps, a missing user entry or a null user
                            // timestamp all fall through to an overwrite.
                            if (localShare.LastModifiedDateUtc != null)
                            {
                                if (access.LastModifiedDateUtc != null)
                                {
                                    if (DateTime.Equals(localShare.LastModifiedDateUtc.Value, access.LastModifiedDateUtc.Value))
                                    {
                                        //Shared Access has not been changed by the owner

                                        var localShareUser = localShare.Users.FirstOrDefault(x => x.User.Number == user.Number);
                                        // Both copies are searched for the registered user's own
                                        // entry, so a change to another user's entry alone does
                                        // not count as an update here.
                                        var updatedShareUser = access.Users.FirstOrDefault(x => x.User.Number == user.Number);

                                        if (localShareUser != null && updatedShareUser != null)
                                        {
                                            if (updatedShareUser.User.LastModifiedDateUtc != null)
                                            {
                                                if (localShareUser.User.LastModifiedDateUtc != null)
                                                {
                                                    if (DateTime.Equals(localShareUser.User.LastModifiedDateUtc.Value, updatedShareUser.User.LastModifiedDateUtc.Value))
                                                    {
                                                        //User has not been updated
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    //Remote share has been updated
                                    sharedAccessesUpdated = true;
                                    // The server copy replaces the local one wholesale.
                                    await _database.AddOrUpdateSharedAccessAsync(access);

                                    // Ownership is tested with string Contains on the numbers, so
                                    // activations are rebuilt only for shares whose owner number
                                    // does not contain the registered user's number.
                                    if (!access.Owner.User.Number.Contains(user.Number))
                                    {
                                        var payload = GetAccessPayload(access);

                                        // Activations for the payload operator are cleared and
                                        // then re-added from the payload. Each one is replaced by
                                        // the deleted local record that matches it, so local
                                        // versions survive, while local activations absent from
                                        // the payload are not restored.
                                        var deletedActivations = await _database.RemoveActivationsByOperatorGuidAsync(payload.Operator.Uuid);

                                        //Then retrieve the original Activation and re-add if necessary
                                        var isUltraDevice = access.ShareDeviceType == ShareDeviceTypeEnum.Ultra;
                                        foreach (var activation in payload.Activations)
                                        {
                                            ActivationModel originalActivation;
                                            // Ultra shares match activations by IoNumber, other
                                            // share types by TriggerId.
                                            if (isUltraDevice)
                                            {
                                                originalActivation = deletedActivations.FirstOrDefault(x => x.IoNumber == activation.IoNumber);
                                            }
                                            else
                                            {
                                                originalActivation = deletedActivations.FirstOrDefault(x => x.TriggerId == activation.TriggerId);
                                            }
                                            
                                            // Without a local match, the payload activation is
                                            // mapped to ActivationModel with Mapster's Adapt.
                                            var restoredActivation = originalActivation ?? activation.Adapt<ActivationModel>();
                                            await _database.AddActivationAsync(restoredActivation);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // DevicesUpdatedEvent fires once after the loop, not once per changed share.
                    if (sharedAccessesUpdated)
                    {
                        //Update UI to account for changes
                        _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
                    }
                    
                    // Reads the database again so the result reflects every add, overwrite and
                    // deletion made above.
                    return await _database.GetSharedAccessesAsync();
                }
            }
            catch (Exception e)
            {
                _loggerService.LogException("Get Shared Accesses:", e);
                Console.WriteLine(e);
            }

            return null;
        }
        
        
        /// <summary>
        /// Accepts an incoming share for the registered user and installs its device locally.
        /// Returns false without contacting the server when a device with the same identity is
        /// already stored; otherwise returns the server status. There is no try/catch, so
        /// exceptions reach the caller.
        /// </summary>
        public async Task<bool> AcceptAccessShare(SharedAccessModel accessModel)
        {
            var payload = GetAccessPayload(accessModel);
            
            OperatorModel duplicateDevice;
            // Ultra devices are identified by DeviceId, others by their two serial number parts.
            if (accessModel.ShareDeviceType == ShareDeviceTypeEnum.Ultra)
            {
                duplicateDevice = await _database.GetOperatorByIdAsync(payload.Operator.DeviceId);
            }
            else
            {
                duplicateDevice = await _database.GetOperatorBySerialPartsAsync(payload.Operator.SerialNumber1, payload.Operator.SerialNumber2);
            }
            
            if (duplicateDevice != null)
            {
                //This device has already been added
                _taskManager.InvokeOnMainThread(() =>
                {
                    _alertService.DisplayAlert(LanguageResource.AlreadyAdded, 
                        LanguageResource.DeviceAlreadyAdded, 
                        LanguageResource.Ok, "");
                });
                return false;
            }
            
            // The accepting number is the registered user's own number.
            var registeredUser = await _registrationService.GetUserAsync();
            // One UTC instant is sent to the server and later written to both the share and this
            // user's entry locally, so the stored timestamps equal the ones sent.
            var lastModifiedDate = DateTime.Now.ToUniversalTime();
            var response = await _webApiService.SendAccessSharingPostAsync("AccessSharing", 
                new AcceptAccessShareRequestModel
                {
                    Guid = accessModel.Guid,
                    Accepted = true,
                    LastModifiedDateUtc = lastModifiedDate,
                    AcceptingNumber = registeredUser.Number,
                    OneSignalPlayerId = OneSignalHelper.AppOneSignalPlayerId,
                    PreferredLanguage = _preferredLanguage,
                        AppBuildTypeEnum = AppBuildTypeHelper.GetEnum()
                }, "AcceptAccessShare");

            // A non-success status returns false here with nothing stored locally.
            if(!response.IsSuccessStatusCode)
            {
                return response.IsSuccessStatusCode;
            }
            
            // The accepting user's entry in the passed-in model is changed in place before the
            // model is saved.
            var userModel = accessModel.Users.FirstOrDefault(x => x.User.Number == registeredUser.Number);

            if (userModel != null)
            {
                userModel.Accepted = true;
                userModel.User.LastModifiedDateUtc = lastModifiedDate;
            }

            accessModel.LastModifiedDateUtc = lastModifiedDate;

            // The payload operator and activations pass through the data remap service before
            // saving, and the device is tagged as shared with the share Guid.
            var device = _dataRemapService.RemapDevice(payload.Operator);
            device.IsSharedDevice = true;
            device.SharedAccessGuid = accessModel.Guid;
            var actions = _dataRemapService.RemapActionStatusItems(payload.Activations);
            
            await _database.AddOrUpdateSharedAccessAsync(accessModel);
            await _database.SaveSharedAccessAsync(device, actions);

            // Badge flag: true when any user on any share owned by someone else has Accepted
            // false, and the loop stops at the first such share. For example, share X with all
            // users accepted and share Y with one pending gives true; with no such shares it stays
            // false.
            var pendingSharedAccesses = (await _database.GetSharedAccessesAsync()).Where(x => x.Owner.User.Number != registeredUser.Number).ToList();
            var anyPendingAcceptance = false;
            foreach (var sharedAccess in pendingSharedAccesses.ToList())
            {
                anyPendingAcceptance = sharedAccess.Users.Any(x => x.Accepted == false);
                if (anyPendingAcceptance)
                {
                    break;
                }
            }
            // The flag persists in Preferences under a fixed key that DeleteMyUserFromSharedAccess
            // and HasUnacceptedAccessSharesAsync also write.
            Preferences.Set("NewAccessShareAvailableBadgeVisible", anyPendingAcceptance);
            
            // Three events are published, separately announcing the share change, the device
            // change and the acceptance.
            _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Publish();
            _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
            _eventAggregator.GetEvent<AccessShareAcceptedEvent>().Publish();

            return response.IsSuccessStatusCode;
        }
        
        
        /// <summary>
        /// Requests a remote activation of a shared trigger and returns the server's
        /// ActionResponseEnum. Local checks short-circuit first: a user missing from the share, or
        /// a revoked share, gives AccessRevoked; an administrator revocation gives
        /// AccessRevokedByAdministrator. Any exception gives CommunicationFailed.
        /// </summary>
        public async Task<ActionResponseEnum> SendActivation(SharedAccessModel accessModel, int triggerId, OperatorModel operatorModel = null)
        {
            try
            {
                // Membership is judged against the passed-in model, not a fresh server copy.
                var userRegistration = await _registrationService.GetUserAsync();

                var user = accessModel.Users.FirstOrDefault(x => x.User.Number == userRegistration.Number);

                if (user == null)
                {
                    return ActionResponseEnum.AccessRevoked;
                }

                // The membership check runs before the revocation flags, so a user missing from
                // the share gets AccessRevoked even if an administrator also revoked it.
                if (accessModel.AccessRevoked == true)
                {
                    return ActionResponseEnum.AccessRevoked;
                }
                
                if (accessModel.AccessRevokedByAdministrator == true)
                {
                    return ActionResponseEnum.AccessRevokedByAdministrator;
                }
                
                ActivationModel activationModel;
                // The activation record only supplies the trigger name. Ultra shares look it up by
                // the share's UltraDeviceId and IoNumber, others by the operator's Uuid and
                // TriggerId. With no match, the unknown-device text is used.
                if (accessModel.ShareDeviceType == ShareDeviceTypeEnum.Ultra)
                {
                    var activations = await _database.GetActivationsAsync();
                    activationModel = activations.FirstOrDefault(x => x.DeviceId == accessModel.UltraDeviceId && x.IoNumber == triggerId);
                }
                else
                {
                    var activations = await _database.GetActivationsAsync();
                    activationModel = activations.FirstOrDefault(x => x.OperatorGuid == operatorModel.Uuid && x.TriggerId == triggerId);
                }

                // The same UTC timestamp is sent and stored with the trigger, so
                // ActivationDeviceResult later reports this exact activation time.
                var timestamp = DateTime.Now.ToUniversalTime();
                // PreviousTrigger is read from Preferences before the new trigger overwrites it,
                // so the server receives the prior activation and its recorded result; on the
                // first activation for a share it is null.
                var response = await _webApiService.SendAccessSharingPostAsync("Activation", new ActivationRequestModel
                {
                    PreviousTrigger = GetPreviousTrigger(accessModel.Guid),
                    AccessGuid = accessModel.Guid,
                    Timestamp = timestamp,
                    SharedAccessLastModifiedDateUtc = accessModel.LastModifiedDateUtc,
                    UserSharedAccessLastModifiedDateUtc = user.User.LastModifiedDateUtc,
                    RequestingNumber = userRegistration.Number,
                    TriggerId = triggerId,
                    TriggerName = activationModel != null 
                            ? activationModel.Name 
                            : LanguageResource.UnknownDeviceDescription
                        
                }, "SendActivation", 5);

                // A 503 is mapped straight to CommunicationFailed without reading the body.
                if (response.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable)
                {
                    return ActionResponseEnum.CommunicationFailed; //Maintenance
                }

                var responseContent = await response.Content.ReadAsStringAsync();
                // Any other status, successful or not, has its body deserialized into the response
                // model.
                var deserializedResponse = JsonConvert.DeserializeObject<ActivationResponseModel>(responseContent, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                // The trigger is recorded only for a success status whose response is not
                // RefreshRequired. Its Result starts as Invalid and is replaced when
                // ActivationDeviceResult reports the device outcome.
                if (response.IsSuccessStatusCode && (deserializedResponse.Response != ActionResponseEnum.RefreshRequired))
                {
                    //Store Previous trigger
                    SetPreviousTrigger(accessModel.Guid, new PreviousTrigger
                    {
                        RequestingNumber = userRegistration.Number,
                        TimestampUtc = timestamp,
                        TriggerId = triggerId,
                        TriggerName = activationModel != null 
                            ? activationModel.Name 
                            : LanguageResource.UnknownDeviceDescription,
                        Result = AccessLogResultEnum.Invalid
                    });
                }

                // For non-success statuses other than 503, the deserialized response value is
                // still returned as is.
                return deserializedResponse.Response;

            }
            catch (Exception e)
            {
                _loggerService.LogException("Send Activation:", e);
                Console.WriteLine(e);
            }

            return ActionResponseEnum.CommunicationFailed;
        }
        
        
        /// <summary>
        /// Reports a device's activation outcome for the trigger stored by SendActivation, and
        /// expects such a stored trigger to exist for this share. The result is written to the
        /// stored trigger before the request, so the local record changes even if the post fails.
        /// There is no try/catch here.
        /// </summary>
        public async Task ActivationDeviceResult(SharedAccessModel accessModel, ActivationResponseEnum result)
        {
            var mappedLogEnum = ActivationResultToAccessLogResult(result);
            
            //Store Activation Response
            SetPreviousTriggerResult(accessModel.Guid, mappedLogEnum);

            var userRegistration = await _registrationService.GetUserAsync();
            var previousTrigger = GetPreviousTrigger(accessModel.Guid);
            var response = await _webApiService.SendAccessSharingPostAsync("Activation", new ActivationDeviceResultRequest
            {
                AccessGuid = accessModel.Guid,
                ActivationTimestampUtc = previousTrigger.TimestampUtc,
                RequestingNumber = userRegistration.Number,
                TriggerId = previousTrigger.TriggerId,
                TriggerName = previousTrigger.TriggerName,
                Result = mappedLogEnum
            }, "ActivationDeviceResult", 5);
            
            if (!response.IsSuccessStatusCode)
            {
                return;
            }
            
            // Counting applies only to TriggerCount shares and only to a Success result after a
            // success status.
            if (accessModel.Type == AccessTypeEnum.TriggerCount && mappedLogEnum == AccessLogResultEnum.Success)
            {
                //Store CurrentTriggerCount if necessary
                var user = accessModel.Users.FirstOrDefault(x => x.User.Number == userRegistration.Number);

                if (user == null)
                {
                    return;
                }
                
                // For example, a count of 2 becomes 3. The passed-in model is then saved whole and
                // announced.
                user.CurrentTriggerCount += 1;
                await _database.AddOrUpdateSharedAccessAsync(accessModel);
                _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Publish();
            }
        }
        
        
        /// <summary>
        /// Deletes a share on the server and, only on a success status, locally. Returns that
        /// status, or false on an exception.
        /// </summary>
        public async Task<bool> DeleteSharedAccess(Guid sharedAccessGuid)
        {
            try
            {
                var response = await _webApiService.SendAccessSharingPostAsync("AccessSharing", new DeleteSharedAccessRequestModel
                {
                    AccessToDeleteGuid = sharedAccessGuid,
                }, "DeleteSharedAccess");
                
                if(response.IsSuccessStatusCode)
                {
                    // The local delete is keyed by the same Guid sent to the server.
                    await _database.DeleteSharedAccessAsync(sharedAccessGuid);
                    _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Publish();
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                
                _loggerService.LogException("Delete Shared Access:", e);
                Console.WriteLine(e);
            }

            return false;
        }
        
        
        /// <summary>
        /// Sets or clears revocation on the server, then on success mirrors it into the passed-in
        /// model and the database. Returns the status, or false on an exception.
        /// </summary>
        public async Task<bool> RevokeOrReinstateSharedAccess(SharedAccessModel accessModel, bool revoke)
        {
            try
            {
                var revokedDateUtc = DateTime.Now.ToUniversalTime();
                var response = await _webApiService.SendAccessSharingPostAsync("AccessSharing", new RevokeAccessShareRequestModel
                {
                    AccessShareId = accessModel.Guid,
                    RevokedDateUtc = revokedDateUtc,
                    Revoke = revoke,
                }, "RevokeOrReinstateAccessShare");
                
                if(response.IsSuccessStatusCode)
                {
                    accessModel.AccessRevoked = revoke;
                    // Revoking stamps the same UTC time that was sent; reinstating clears the date
                    // to null.
                    accessModel.AccessRevokedDateUtc = revoke ? revokedDateUtc : null;
                    
                    await _database.AddOrUpdateSharedAccessAsync(accessModel);
                    _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Publish();
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                _loggerService.LogException("Revoke Or Reinstate Shared Access:", e);
                Console.WriteLine(e);
            }

            return false;
        }
        
        
        /// <summary>
        /// Removes the given user from a share on the server, and on success deletes the share
        /// locally. The payload operator is then deleted from the database, the pending badge is
        /// recomputed, and AccessShareAcceptedEvent fires. Returns the server status, or false on
        /// an exception.
        /// </summary>
        public async Task<bool> DeleteMyUserFromSharedAccess(SharedAccessModel sharedAccessModel, SharedAccessUserModel sharedUser)
        {
            try
            {
                var response = await _webApiService.SendAccessSharingPostAsync("AccessSharing", new DeleteUserFromSharedAccessRequest
                {
                    NumberToRemove = sharedUser.User.Number,
                    SharedAccessGuid = sharedAccessModel.Guid,
                }, "DeleteUserFromSharedAccess");
                
                if(response.IsSuccessStatusCode)
                {
                    //Delete all local versions of the Shared Access
                    await _database.DeleteSharedAccessAsync(sharedAccessModel.Guid);
                    _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Publish();
                }

                var payload = GetAccessPayload(sharedAccessModel);
                await _database.DeleteOperatorAsync(payload.Operator.Uuid);

                var user = await _registrationService.GetUserAsync();
                // Same badge rule as in AcceptAccessShare: true if any user on any share owned by
                // someone else still has Accepted false.
                var remainingSharedAccesses = (await _database.GetSharedAccessesAsync()).ToList().Where(x => x.Owner.User.Number != user.Number).ToList();
                var anyPendingAcceptance = false;

                foreach (var sharedAccess in remainingSharedAccesses)
                {
                    anyPendingAcceptance = sharedAccess.Users.Any(x => x.Accepted == false);
                    if (anyPendingAcceptance == true)
                    {
                        break;
                    }
                }
                Preferences.Set("NewAccessShareAvailableBadgeVisible", anyPendingAcceptance);

                _eventAggregator.GetEvent<AccessShareAcceptedEvent>().Publish();
                
                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                _loggerService.LogException("Delete My User From Shared Access:", e);
                Console.WriteLine(e);
            }

            return false;
        }
        
        
        /// <summary>
        /// Resets a user's trigger count on a share. After a success status, the local user entry
        /// gets CurrentTriggerCount 0 and the same UTC modified time that was sent. If the share or
        /// user is not stored locally, only the event fires. Returns the status, or false on an
        /// exception.
        /// </summary>
        public async Task<bool> RefreshTriggerCount(Guid editingAccessGuid, string userNumber)
        {
            try
            {
                var lastModifiedDate = DateTime.Now;
                var response = await _webApiService.SendAccessSharingPostAsync("AccessSharing", new RefreshUserTriggersRequestModel
                {
                    SharedAccessGuid = editingAccessGuid,
                    UserNumber = userNumber,
                    UserLastModifiedDateUtc = lastModifiedDate.ToUniversalTime(),
                }, "RefreshUserTriggers");
                
                if(response.IsSuccessStatusCode)
                {
                    // The share is looked up in the full local list by the Guid being edited.
                    var sharedAccesses = await _database.GetSharedAccessesAsync();
                    var sharedAccess = sharedAccesses.FirstOrDefault(x => x.Guid == editingAccessGuid);
                    var user = sharedAccess?.Users.FirstOrDefault(x => x.User.Number == userNumber);

                    if (user != null)
                    {
                        user.CurrentTriggerCount = 0;
                        user.User.LastModifiedDateUtc = lastModifiedDate.ToUniversalTime();
                        if (sharedAccess != null)
                        {
                            await _database.AddOrUpdateSharedAccessAsync(sharedAccess);
                        }
                    }

                    _eventAggregator.GetEvent<AccessShareUpdatedEvent>().Publish();
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                _loggerService.LogException("Refresh Trigger Count:", e);
                Console.WriteLine(e);
            }

            return false;
        }
        
        
        /// <summary>
        /// Asks the server whether the registered user may share this device, and shows an alert
        /// for every negative outcome, including exceptions.
        /// </summary>
        public async Task<bool> CheckPermissionToShareAccess(OperatorModel device)
        {
            try
            {
                // Demo operators skip the request and return true.
                if (device.IsDemoOperator)
                {
                    //No not check remote owner premissions
                    return true;
                }
                
                var canSend = true;

                // The product codes Ultra20K and Ultra20KE are sent as Smart shares; every other
                // device is sent as Ultra. Both the serial number and the device id are always
                // included.
                var isSmartShare = device.ProductCode == InfraVersionProductCodeEnum.Ultra20K 
                                   || device.ProductCode == InfraVersionProductCodeEnum.Ultra20KE;

                var response = await _webApiService.SendAccessSharingPostAsync("PermissionToShare", new PermissionToShareAccessRequestModel
                {
                    ShareDeviceType = isSmartShare ? ShareDeviceTypeEnum.Smart : ShareDeviceTypeEnum.Ultra,
                    SmartSerialNumber = device.SerialNumber,
                    UltraDeviceId = device.DeviceId,
                    UserNumber = (await _registrationService.GetUserAsync()).Number,
                }, "CheckPermissionToShareAccess");

                // Any non-success status is shown as a service-unavailable alert.
                if (!response.IsSuccessStatusCode)
                {
                    //Maintenance
                    _taskManager.InvokeOnMainThread(() =>
                    {
                        _alertService.DisplayAlert(LanguageResource.CommunicationFailed, LanguageResource.ServiceUnavailable, LanguageResource.Ok, "");
                    });
                    return false;
                }

                var responseContent = await response.Content.ReadAsStringAsync();
                var deserializedResponse = JsonConvert.DeserializeObject<CheckPermissionToShareAccessResponse>(responseContent, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                // A null deserialization result counts as not permitted; malformed JSON throws and
                // ends in the catch with the communication alert.
                canSend = deserializedResponse != null && deserializedResponse.IsPermitted;
                
                if (canSend) return canSend;
                
                _alertService.DisplayAlert(LanguageResource.VisitorAccessSharingTitle, LanguageResource.NoPermissionToShareAccess, LanguageResource.Ok, "");
                
                return false;
            }
            catch (Exception e)
            {
                _loggerService.LogException("Check Permission To Share Access:", e);
                Console.WriteLine(e);
                _taskManager.InvokeOnMainThread(() =>
                {
                    _alertService.DisplayAlert(LanguageResource.CommunicationFailed, LanguageResource.ServiceUnavailable, LanguageResource.Ok, "");
                });
            }

            return false;
        }
        
        
        /// <summary>
        /// Fetches access logs for a share over a chosen period. The window starts now minus 1, 2
        /// or 7 days in UTC, or has no start for All; for example, PastTwoDays at time T requests
        /// logs from T minus 48 hours. An unrecognised period returns an empty list without a
        /// request or toast.
        /// </summary>
        public async Task<List<AccessLogModel>> GetAccessLogs(Guid accessModelGuid, AccessLogsPeriodSelectionEnum requestPeriod)
        {
            try
            {
                var nowUtc = DateTime.Now.ToUniversalTime();
                
                DateTime? startTimeUtc;
                switch (requestPeriod)
                {
                    case AccessLogsPeriodSelectionEnum.PastDay:
                        startTimeUtc = nowUtc.Subtract(TimeSpan.FromDays(1));
                        break;
                    case AccessLogsPeriodSelectionEnum.PastTwoDays:
                        startTimeUtc = nowUtc.Subtract(TimeSpan.FromDays(2));
                        break;
                    case AccessLogsPeriodSelectionEnum.PastSevenDays:
                        startTimeUtc = nowUtc.Subtract(TimeSpan.FromDays(7));
                        break;
                    case AccessLogsPeriodSelectionEnum.All:
                        startTimeUtc = null;
                        break;
                    default:
                        return new List<AccessLogModel>();
                }

                var response = await _webApiService.SendAccessSharingPostAsync("AccessLog", new AccessLogsRequestModel
                {
                    AccessGuid = accessModelGuid,
                    FilterStartTimeUtc = startTimeUtc,
                }, "GetAccessLogsByShareGuid");
                // On a success status the deserialized list is returned directly, skipping the
                // toast below.
                if (response.IsSuccessStatusCode)
                {
                    var responseContent = await response.Content.ReadAsStringAsync();
                    var deserializedResponse = JsonConvert.DeserializeObject<AccessLogsResponseModel>(responseContent, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                    return deserializedResponse.AccessLogs;
                }

            }
            catch (Exception e)
            {
                _loggerService.LogException("Get Access Logs:", e);
                Console.WriteLine(e);
            }

            // Reached after a non-success status or an exception; both show the same long toast
            // and return an empty list.
            _toastService.Long(LanguageResource.CommunicationFailed);
            
            return new List<AccessLogModel>();
        }
        
        /// <summary>
        /// Decodes the share's SerializedSharedAccessPayload into the version 1 payload of operator
        /// and activations. Any other Version throws ArgumentOutOfRangeException, which callers
        /// here either catch or let propagate.
        /// </summary>
        public SharedAccessPayloadV1 GetAccessPayload(SharedAccessModel sharedAccess)
        {
            if (sharedAccess.Version == AccessSharingVersion)
            {
                return JsonConvert.DeserializeObject<SharedAccessPayloadV1>(sharedAccess.SerializedSharedAccessPayload, new JsonSerializerSettings{ NullValueHandling = NullValueHandling.Ignore });
            }

            throw new ArgumentOutOfRangeException();
        }
        
        /// <summary>
        /// Each share keeps one previous trigger in Preferences under a key built from its Guid.
        /// Returns null when none has been stored yet.
        /// </summary>
        private PreviousTrigger GetPreviousTrigger(Guid accessGuid)
        {
            var previousTrigger = Preferences.Get($"previousTrigger{accessGuid}", null);

            if (previousTrigger == null)
            {
                return null;
            }
            
            return JsonConvert.DeserializeObject<PreviousTrigger>(previousTrigger);
        }
        
        private void SetPreviousTrigger(Guid accessGuid, PreviousTrigger previousTrigger)
        {
            // Overwrites any earlier trigger stored for the share.
            Preferences.Set($"previousTrigger{accessGuid}", JsonConvert.SerializeObject(previousTrigger));
        }
        
        /// <summary>
        /// Reads the stored trigger, replaces only its Result and writes it back. It relies on
        /// SendActivation having stored one for this Guid.
        /// </summary>
        private void SetPreviousTriggerResult(Guid accessGuid, AccessLogResultEnum result)
        {
            var previousTrigger = GetPreviousTrigger(accessGuid);
            
            previousTrigger.Result = result;
            
            Preferences.Set($"previousTrigger{accessGuid}", JsonConvert.SerializeObject(previousTrigger));
        }
        
        
        /// <summary>
        /// Offers to share a welcome message through the platform share sheet once the user
        /// confirms the dialog; cancelling returns silently. Failures, including platforms without
        /// sharing support, show a long toast.
        /// </summary>
        public async Task GenerateWelcomeMessage()
        {
            try
            {
                var generateMessage = await _alertService.DisplayAlert(LanguageResource.VisitorAccessSharingTitle, LanguageResource.AccessSharingSendWelcomeMessage, LanguageResource.Ok, LanguageResource.Cancel);

                if (generateMessage == false)
                {
                    return;
                }

                var isAustralasianUser = Preferences.Get("IsAustralasianUser", false);

                // The text is the title, a blank line, the download label and one app link.
                var shareMessageStringBuilder = new StringBuilder(LanguageResource.AccessShareWelcomeMessageTitle + "\n\n");
                shareMessageStringBuilder.Append(LanguageResource.DownloadRemotes + ": \n\n");
                // Spanish, Mexican Spanish and French each get their own link. Any other language
                // uses one of two regional links, picked by the IsAustralasianUser preference,
                // which defaults to false.
                switch (_preferredLanguage)
                {
                    case LanguageTranslationEnum.Spanish:
                        shareMessageStringBuilder.Append("https://www.gateapp.example/lat/remote-app/");
                        break;
                    case LanguageTranslationEnum.SpanishMexico:
                        shareMessageStringBuilder.Append("https://www.gateapp.example/mx/remote-app/");
                        break;
                    case LanguageTranslationEnum.French:
                        shareMessageStringBuilder.Append("https://www.gateapp.example/fr/remote-app/");
                        break;
                    default:
                        shareMessageStringBuilder.Append(isAustralasianUser ? "https://au.gateapp.example/remote-app/" : "https://za.gateapp.example/remote-app/");
                        break;
                }

                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = shareMessageStringBuilder.ToString()
                });
            }
            catch (Exception e)
            {
                _loggerService.LogException("Generate Welcome Message:", e);
                Console.WriteLine(e);
                _toastService.Long(LanguageResource.PlatformNotSupported);
            }
        }
        
        
        /// <summary>
        /// Syncs through GetSharedAccesses, so it makes the same database writes and publishes the
        /// same events, then sets and returns the pending badge flag. A failed sync yields an empty
        /// list and therefore false.
        /// </summary>
        public async Task<bool> HasUnacceptedAccessSharesAsync()
        {
            var user = await _registrationService.GetUserAsync();
            var sharedAccesses = (await GetSharedAccesses())?.ToList() ?? new List<SharedAccessModel>();
            var remoteSharedAccesses = sharedAccesses.ToList().Where(x => x.Owner.User.Number != user.Number).ToList();
            var anyPendingAcceptance = false;

            foreach (var sharedAccess in remoteSharedAccesses)
            {
                // The flag is overwritten for each share until one has a pending user, so it ends
                // true only if some share has one.
                anyPendingAcceptance = sharedAccess.Users.Any(x => x.Accepted == false);
                    
                if (anyPendingAcceptance)
                {
                    break;
                }
            }
            
            Preferences.Set("NewAccessShareAvailableBadgeVisible", anyPendingAcceptance);
            return anyPendingAcceptance;
        }


        /// <summary>
        /// Copies the selected language from stored settings into _preferredLanguage.
        /// </summary>
        public async Task SetPrefferedLanguage()
        {
            var settings = await _database.GetSettingsAsync();
            _preferredLanguage = settings.SelectedLanguage;
        }

        /// <summary>
        /// Maps device activation results onto access log results. OK becomes Success; time-barred
        /// and offline keep their own values; session-key mismatch, unknown, timeout, failure,
        /// unauthenticated and no-internet all become Failed; in-progress or any unlisted value
        /// becomes Invalid.
        /// </summary>
        private AccessLogResultEnum ActivationResultToAccessLogResult(ActivationResponseEnum response)
        {
            return response switch
            {
                ActivationResponseEnum.ACTIVATION_IN_PROGRESS => AccessLogResultEnum.Invalid,
                ActivationResponseEnum.ACTIVATION_OK => AccessLogResultEnum.Success,
                ActivationResponseEnum.ACTIVATION_SESSION_KEY_MISMATCH => AccessLogResultEnum.Failed,
                ActivationResponseEnum.ACTIVATION_UNKNOWN => AccessLogResultEnum.Failed,
                ActivationResponseEnum.ACTIVATION_TIME_BARRED => AccessLogResultEnum.DeviceTimeBarred,
                ActivationResponseEnum.ACTIVATION_DEVICE_OFFLINE => AccessLogResultEnum.DeviceOffline,
                ActivationResponseEnum.ACTIVATION_TIMEOUT => AccessLogResultEnum.Failed,
                ActivationResponseEnum.ACTIVATION_FAILED => AccessLogResultEnum.Failed,
                ActivationResponseEnum.ACTIVATION_USER_NOT_AUTHENTICATED => AccessLogResultEnum.Failed,
                ActivationResponseEnum.ACTIVATION_NO_INTERNET => AccessLogResultEnum.Failed,
                _ => AccessLogResultEnum.Invalid
            };
        }
    }
}
