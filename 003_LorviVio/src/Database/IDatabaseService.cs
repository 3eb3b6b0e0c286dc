/*
 * Declares the asynchronous storage contract the app uses for operators, their activations,
 * notifications, settings, the registered user, language translations, backups, geofences and
 * shared accesses. Every member returns a Task, so callers await each call, and the interface
 * holds no state of its own. Getters declared with a nullable result, whether a single model or a
 * list, can yield null, so callers must check for null as well as for empty. The three restore
 * methods all take V2 database row models whatever the backup's origin, and differ only in which
 * tables they receive.
 */
using LorviVio.Database.Models.V2;
using LorviVio.Enums;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Backups;
using LorviVio.Models.GeoFences;
using System.Data;

namespace LorviVio.Database;

public interface IDatabaseService {
    Task DropTablesAsync();
    Task DropAndCreateTablesAsync();

    #region V1
    Task<List<OperatorModel>> GetOperatorsAsync();
    Task<List<OperatorModel>> GetNonSharedOperatorsAsync();
    Task<OperatorModel?> GetOperatorByGuidAsync(Guid operatorUuid);
    /// <summary>
    /// The serial arrives as two separate ints, so callers must split it before the lookup.
    /// </summary>
    Task<OperatorModel?> GetOperatorBySerialPartsAsync(int serialPart1, int serialPart2);
    /// <summary>
    /// The parameter is named deviceId although an operator is returned;
    /// GetActivationsByDeviceIdAsync takes the same kind of int id.
    /// </summary>
    Task<OperatorModel?> GetOperatorByIdAsync(int deviceId);
    /// <summary>
    /// Lacks the Async suffix but still returns a Task and must be awaited.
    /// </summary>
    Task<bool> AnyUltraOperators();
    Task<int> AddOperatorAsync(OperatorModel operatorModel);
    Task<int> UpdateOperatorAsync(OperatorModel operatorModelDb);
    /// <summary>
    /// This and UpdateOperatorNameAsync locate the operator by Guid and take one value, whereas
    /// UpdateOperatorAsync takes a whole model.
    /// </summary>
    Task<int> UpdateOperatorImageAsync(Guid deviceGuid, string ImageUri);
    Task<int> UpdateOperatorNameAsync(Guid deviceGuid, string name);
    Task<int> UpdateOperatorBySerialAsync(OperatorModel operatorModel);
    Task<int> DeleteOperatorAsync(Guid operatorUuid);
    Task<int> GetSmartDeviceCountAsync();

    Task<List<ActivationModel>> GetActivationsAsync();
    Task<List<ActivationModel>> GetActivationsByOperatorGuidAsync(Guid operatorGuid);
    Task<int> AddActivationAsync(ActivationModel activationModel);
    Task<int> UpdateActivationAsync(ActivationModel operatorModelDb);
    Task<int> DeleteOperatorActivationsAsync(Guid operatorGuid);
    Task<List<ActivationModel>> GetFavoriteActivationsAsync();
    Task<List<ActivationModel>> GetGsmActivationsAsync();
    Task<List<ActivationModel>> GetGsmActivationsByOperatorGuidAsync(Guid uuid);
    Task<List<ActivationModel>> GetActivationsByDeviceIdAsync(int deviceId);

    Task<List<ActivationModel>> GetGsmStatusesAsync();
    Task<List<ActivationModel>> GetGsmStatusesByOperatorGuidAsync(Guid uuid);
    /// <summary>
    /// Unlike the separate GSM activation and status getters, this returns a nullable list, so
    /// callers must handle null as well as an empty list.
    /// </summary>
    Task<List<ActivationModel>?> GetGsmActivationsAndStatusesByOperatorGuidAsync(Guid uuid);
    /// <summary>
    /// Returns a list of activations rather than the int that DeleteOperatorActivationsAsync
    /// returns, though both take an operator Guid.
    /// </summary>
    Task<List<ActivationModel>> RemoveActivationsByOperatorGuidAsync(Guid operatorGuid);

    Task<List<NotificationModel>> GetInitialNotificationsAsync();
    Task<List<NotificationModel>> GetInitialNotificationsByDeviceGuidAsync(Guid deviceGuid);
    Task<int> GetNotificationCountAsync();
    Task<int> GetUnreadNotificationCountAsync();
    Task<int> GetUnreadNotificationCountByDeviceGuidAsync(Guid deviceGuid);
    Task<List<NotificationModel>> GetNotificationsAsync();
    /// <summary>
    /// The per-device list is nullable while GetNotificationsAsync returns a non-nullable list.
    /// </summary>
    Task<List<NotificationModel>?> GetNotificationsByDeviceGuidAsync(Guid deviceGuid);
    Task<int> AddNotificationAsync(NotificationModel notificationModel);
    Task<int> UpdateNotificationAsync(NotificationModel notificationModel);
    Task<int> ClearNotificationsAsync();
    Task<int> DeleteNotificationAsync(NotificationModel notificationModel);
    /// <summary>
    /// Returns a bare Task, with no int result like DeleteNotificationAsync.
    /// </summary>
    Task DeleteNotificationsAsync(List<NotificationModel> notificationModels);
    Task<int> DeleteAllNotificationsAsync();

    /// <summary>
    /// Needs both the operator Guid and a timestamp, and its result is nullable.
    /// </summary>
    Task<NotificationModel?> GetNotificationByDeviceGuidAndTimeStampAsync(Guid operatorGuid, DateTime timestamp);

    Task<int> ReadAllNotificationsAsync();
    Task<int> ReadNotificationsByDeviceGuidAsync(Guid deviceGuid);

    /// <summary>
    /// Declared non-nullable, unlike the registered user and backup getters.
    /// </summary>
    Task<SettingsModel> GetSettingsAsync();
    Task<int> UpdateSettingsAsync(SettingsModel settingsModel);

    /// <summary>
    /// DeleteRegisteredUserAsync and GetRegisteredUserAsync take no key, so the contract handles
    /// one registered user at a time.
    /// </summary>
    Task<int> AddOrUpdateRegisteredUserAsync(RegisteredUserModel registeredUser);
    Task<int> DeleteRegisteredUserAsync();
    Task<RegisteredUserModel?> GetRegisteredUserAsync();

    /// <summary>
    /// Loads one language from a System.Data DataSet; GetLanguageTranslationAsync then looks up a
    /// key for a given language and may return null.
    /// </summary>
    Task LoadLanguageAsync(LanguageTranslationEnum language, DataSet excelDataSet);
    Task<string?> GetLanguageTranslationAsync(LanguageTranslationEnum language, string key);

    /// <summary>
    /// The result is nullable; AnyBackupAsync gives a bool for callers that only need to know
    /// whether a backup exists.
    /// </summary>
    Task <BackupModel?> GetBackupAsync();
    Task<bool> AnyBackupAsync();
    Task<int> AddUpdateBackupAsync(BackupModel backup);

    /// <summary>
    /// The V1 restore takes four inputs; the V2 restore adds geofences, and the remapped restore
    /// also adds geofence triggers, the registered user and the backup.
    /// </summary>
    Task RestoreBackupV1Async(List<OperatorModelDbV2> operators, List<ActivationModelDbV2> actions, List<NotificationModelDbV2> notifications, SettingsModelDbV2 settings);
    Task RestoreBackupV2Async(List<OperatorModelDbV2> operators, List<ActivationModelDbV2> actions, List<NotificationModelDbV2> notifications, SettingsModelDbV2 settings, List<GeoFenceModelDbV2> geoFences);
    Task RestoreRemappedDataV1ToV2Async(List<OperatorModelDbV2> operators, List<ActivationModelDbV2> actions, List<NotificationModelDbV2> notifications, SettingsModelDbV2 settings, List<GeoFenceModelDbV2> geoFences, List<GeoFenceTriggerModelDbV2> geoFenceTriggers, RegisteredUserModelDbV2 registeredUser, BackupModelDbV2 backup);
    #endregion

    #region Geofences

    /// <summary>
    /// Adding and updating share one method taking the whole model, and it returns no int.
    /// </summary>
    Task AddUpdateGeoFenceAsync(GeoFenceModel geoFence);
    Task<GeoFenceModel?> GetGeoFenceAsync(Guid identifier);
    Task<List<GeoFenceModel>?> GetGeoFencesByGroupIdAsync(Guid groupIdentifier);
    /// <summary>
    /// System geofences have their own group query; GetAllGeoFencesAsync and
    /// GetAllGeoFencesIncludingSystemAsync are split in the same way.
    /// </summary>
    Task<List<GeoFenceModel>?> GetSystemGeoFencesByGroupIdAsync(Guid groupIdentifier);
    Task DeleteGeoFenceAsync(Guid identifier);
    Task<List<GeoFenceModel>> GetAllGeoFencesAsync();
    Task<List<GeoFenceModel>> GetAllGeoFencesIncludingSystemAsync();
    Task<int> GetGeoFenceCountAsync();

    #endregion

    #region Access Sharing

    /// <summary>
    /// Takes the same V2 row models used by the restore methods for one operator and its
    /// activations, not a SharedAccessModel.
    /// </summary>
    Task SaveSharedAccessAsync(OperatorModelDbV2 device, List<ActivationModelDbV2> activations);
    Task<List<SharedAccessModel>> GetSharedAccessesAsync();
    Task<List<SharedAccessModel>> GetSharedAccessesByOwnerNumberAsync(string ownerNumber);
    Task<int> AddOrUpdateSharedAccessAsync(SharedAccessModel sharedAccess);
    Task<SharedAccessModel?> GetSharedAccessByGuidAsync(Guid sharedAccessGuid);
    Task<int> DeleteSharedAccessAsync(Guid sharedAccessGuid);

    #endregion
}
