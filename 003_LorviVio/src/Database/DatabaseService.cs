/*
 * Keeps the app's local SQLite store and converts its rows to app models and back. One async
 * connection, opened on a fixed file in local application data, serves every method. The
 * constructor blocks until all tables exist, and a completion source records that this finished.
 * Reads fetch rows by guid, id, serial parts or flags and pass them through the mapper classes.
 * Writes either insert a mapped row or load the stored row, copy new values onto it with the row
 * type's static Update, and save it. Operator renames and guid changes are pushed into the
 * activation and notification rows that hold them, and restores drop, recreate and refill whole
 * groups of tables.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using LorviVio.Database.Mappers;
using LorviVio.Database.Models.V2;
using LorviVio.Database.Models.V2.AccessSharing;
using LorviVio.Enums;
using LorviVio.Firmware.Enums;
using LorviVio.Models;
using LorviVio.Models.AccessSharing;
using LorviVio.Models.Backups;
using LorviVio.Resources.LanguageResources;
using LorviVio.Interfaces;
using SQLiteNetExtensionsAsync.Extensions;
using LorviVio.Database.Models.V1.Languages;
using LorviVio.Models.GeoFences;

namespace LorviVio.Database;

public class DatabaseService : IDatabaseService
{
    /// <summary>
    /// The one connection every method uses. It is created in the constructor and never replaced,
    /// so all reads, writes and drop-and-recreate paths go through the same file and flags.
    /// </summary>
    private readonly SQLiteAsyncConnection _database;
    /// <summary>
    /// Holds the language row object last returned by LanguageHelpers.CheckAndSetLanguageModel.
    /// Both language methods pass the current value in and store the result. LoadLanguageAsync also
    /// reuses this same instance as the row it inserts for every translation.
    /// </summary>
    private ILanguageModelDb _selectedLanguageDatabaseModel;
    /// <summary>
    /// Resolved once in the constructor from DependencyService. The drop, batch-delete,
    /// registered-user and restore paths use it to log exceptions that they catch and do not
    /// rethrow.
    /// </summary>
    private ILoggerService _loggerService;
    /// <summary>
    /// Completed by CreateTablesAsync after its last table is created, and awaited only by
    /// RestoreRemappedDataV1ToV2Async. TrySetResult is used because CreateTablesAsync runs again
    /// after drop-and-create and after registered-user deletion, and a second completion must not
    /// throw.
    /// </summary>
    private readonly TaskCompletionSource _tableCreationTaskCompletionSource;
    
    /// <summary>
    /// Instantiate a new database service.
    /// </summary>
    public DatabaseService()
    {
        _loggerService = DependencyService.Resolve<ILoggerService>();
        // The file name is fixed, so every instance of the service opens the same file under local
        // application data with the flags declared below.
        _database = new SQLiteAsyncConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DatabaseV2.db3"), Flags);
        // Must exist before CreateTablesAsync runs, because that method completes it as its last
        // step.
        _tableCreationTaskCompletionSource = new TaskCompletionSource();
        // Run on the thread pool and waited on, so the tables exist before the constructor
        // returns and any creation failure surfaces here.
        Task.Run(CreateTablesAsync).GetAwaiter().GetResult();
    }

    public const SQLiteOpenFlags Flags =
        // Open the database in read/write mode
        SQLiteOpenFlags.ReadWrite |
        // Create the database if it doesn't exist
        SQLiteOpenFlags.Create |
        // Enable multi-threaded database access
        SQLiteOpenFlags.SharedCache;
    /// <summary>
    /// Creates every table the service uses. sqlite-net's CreateTableAsync creates a missing table
    /// and adds new columns to an existing one, so it can run at every start and again after drops.
    /// If any call throws, the tables after it are not created and the completion source is left
    /// incomplete.
    /// </summary>
    private async Task CreateTablesAsync()
    {
        await _database.CreateTableAsync<OperatorModelDbV2>();
        await _database.CreateTableAsync<ActivationModelDbV2>();
        await _database.CreateTableAsync<NotificationModelDbV2>();
        await _database.CreateTableAsync<SettingsModelDbV2>();
        await _database.CreateTableAsync<RegisteredUserModelDbV2>();
        await _database.CreateTableAsync<GeoFenceModelDbV2>();
        await _database.CreateTableAsync<GeoFenceTriggerModelDbV2>();

        // V1 Language Tables
        await _database.CreateTableAsync<LanguageModelDbAr>();
        await _database.CreateTableAsync<LanguageModelDbEs>();
        await _database.CreateTableAsync<LanguageModelDbEsMx>();
        await _database.CreateTableAsync<LanguageModelDbFr>();
        await _database.CreateTableAsync<LanguageModelDbPt>();
        await _database.CreateTableAsync<LanguageModelDbPtBr>();
        await _database.CreateTableAsync<LanguageModelDbTh>();
        
        // V2 Backup Table
        await _database.CreateTableAsync<BackupModelDbV2>();
        
        // V2 Access Sharing Tables
        await _database.CreateTableAsync<SharedAccessModelDbV2>();
        await _database.CreateTableAsync<SharedAccessUserModelDbV2>();
        await _database.CreateTableAsync<SharedAccessOwnerModelDbV2>();
        await _database.CreateTableAsync<UserModelDbV2>();
        await _database.CreateTableAsync<TimeWindowCollectionDbV2>();
        await _database.CreateTableAsync<TimeWindowModelDbV2>();
        
        // Reached only when every creation above has succeeded. This is the signal the remapped
        // restore waits for.
        _tableCreationTaskCompletionSource.TrySetResult();
    }

    /// <summary>
    /// Drops every table that CreateTablesAsync creates, in the same order. All the calls are in
    /// one try, so the first one that throws stops the rest and the tables after it stay. The
    /// exception is logged and not rethrown, so callers carry on as if the drop had finished.
    /// </summary>
    public async Task DropTablesAsync()
    {
        try
        {
            await _database.DropTableAsync<OperatorModelDbV2>();
            await _database.DropTableAsync<ActivationModelDbV2>();
            await _database.DropTableAsync<NotificationModelDbV2>();
            await _database.DropTableAsync<SettingsModelDbV2>();
            await _database.DropTableAsync<RegisteredUserModelDbV2>();
            await _database.DropTableAsync<GeoFenceModelDbV2>();
            await _database.DropTableAsync<GeoFenceTriggerModelDbV2>();

            // V1 Language Tables
            await _database.DropTableAsync<LanguageModelDbAr>();
            await _database.DropTableAsync<LanguageModelDbEs>();
            await _database.DropTableAsync<LanguageModelDbEsMx>();
            await _database.DropTableAsync<LanguageModelDbFr>();
            await _database.DropTableAsync<LanguageModelDbPt>();
            await _database.DropTableAsync<LanguageModelDbPtBr>();
            await _database.DropTableAsync<LanguageModelDbTh>();
            
            // V2 Backup Table
            await _database.DropTableAsync<BackupModelDbV2>();
            
            // V2 Access Sharing Tables
            await _database.DropTableAsync<SharedAccessModelDbV2>();
            await _database.DropTableAsync<SharedAccessUserModelDbV2>();
            await _database.DropTableAsync<SharedAccessOwnerModelDbV2>();
            await _database.DropTableAsync<UserModelDbV2>();
            await _database.DropTableAsync<TimeWindowCollectionDbV2>();
            await _database.DropTableAsync<TimeWindowModelDbV2>();
        }
        catch (Exception ex)
        {
            _loggerService.LogException("Unable to drop all tables. Potentially due to attempting to drop a table that does not exist.", ex);
        }
    }
    
    /// <summary>
    /// Clears the database by dropping and then recreating all tables. DropTablesAsync does not
    /// rethrow, so creation always runs afterwards. A table that survived a failed drop is kept by
    /// CreateTableAsync along with its rows.
    /// </summary>
    public async Task DropAndCreateTablesAsync()
    {
        await DropTablesAsync();
        await CreateTablesAsync();
    }

    /// <summary>
    /// Maps every operator row, in the order the table returns them. An empty table gives an empty
    /// list.
    /// </summary>
    public async Task<List<OperatorModel>> GetOperatorsAsync()
    {
        var operatorsDb = await _database.Table<OperatorModelDbV2>().ToListAsync();
        return operatorsDb.Select(OperatorModelMapper.FromDb).ToList();
    }

    /// <summary>
    /// The IsSharedDevice filter runs in the query, so only operators not flagged as shared are
    /// read and mapped.
    /// </summary>
    public async Task<List<OperatorModel>> GetNonSharedOperatorsAsync()
    {
        var operatorsDb = await _database.Table<OperatorModelDbV2>().Where(x => x.IsSharedDevice == false).ToListAsync();
        return operatorsDb.Select(OperatorModelMapper.FromDb).ToList();
    }    
    
    /// <summary>
    /// The lookups by guid, serial parts and device id all follow one pattern. Each returns the
    /// first matching row, or null when none matches, and skips mapping for null. No ordering is
    /// applied, so if several rows match, which one comes first is not fixed.
    /// </summary>
    public async Task<OperatorModel> GetOperatorByGuidAsync(Guid operatorUuid)
    {
        var operatorDb = await _database.Table<OperatorModelDbV2>().FirstOrDefaultAsync(x => x.Uuid == operatorUuid);
        return operatorDb == null ? null : OperatorModelMapper.FromDb(operatorDb);
    }

    /// <summary>
    /// Both parts must match. For example, parts 12 and 34 find only a row with SerialNumber1 12
    /// and SerialNumber2 34.
    /// </summary>
    public async Task<OperatorModel> GetOperatorBySerialPartsAsync(int serialPart1, int serialPart2)
    {
        var operatorDb = await _database.Table<OperatorModelDbV2>().FirstOrDefaultAsync(x => x.SerialNumber1 == serialPart1 && x.SerialNumber2 == serialPart2);
        return operatorDb == null ? null : OperatorModelMapper.FromDb(operatorDb);
    }

    public async Task<OperatorModel> GetOperatorByIdAsync(int deviceId)
    {
        var operatorDb = await _database.Table<OperatorModelDbV2>().FirstOrDefaultAsync(x => x.DeviceId == deviceId);
        return operatorDb == null ? null : OperatorModelMapper.FromDb(operatorDb);
    }

    /// <summary>
    /// True when at least one operator has either of the two Ultra product codes.
    /// GetSmartDeviceCountAsync counts the opposite set.
    /// </summary>
    public async Task<bool> AnyUltraOperators()
    {
        var ultraOperatorDb = await _database.Table<OperatorModelDbV2>().Where(x =>
            x.ProductCode == InfraVersionProductCodeEnum.GULTRA || x.ProductCode == InfraVersionProductCodeEnum.GSPEAKULTRA).FirstOrDefaultAsync();
        return ultraOperatorDb != null;
    }

    /// <summary>
    /// Returns the count reported by InsertAsync (1 for an inserted row), not the new key. No check
    /// for an existing uuid or serial is made first.
    /// </summary>
    public async Task<int> AddOperatorAsync(OperatorModel operatorModel)
    {
        var operatorModelDb = OperatorModelMapper.ToDb(operatorModel);
        return await _database.InsertAsync(operatorModelDb);
    }

    /// <summary>
    /// Finds the stored row by uuid and copies the mapped model's values onto it with
    /// OperatorModelDbV2.Update. The row that was read is then saved, so the stored primary key
    /// drives the update. Returns the number of rows changed.
    /// </summary>
    public async Task<int> UpdateOperatorAsync(OperatorModel operatorModel)
    {
        var operatorToUpdate = await _database.Table<OperatorModelDbV2>().FirstOrDefaultAsync(x => x.Uuid == operatorModel.Uuid);
        OperatorModelDbV2.Update(OperatorModelMapper.ToDb(operatorModel), operatorToUpdate);
        return await _database.UpdateAsync(operatorToUpdate);
    }

    /// <summary>
    /// Loads the operator by guid and changes only ImageUri. Every other column keeps its stored
    /// value.
    /// </summary>
    public async Task<int> UpdateOperatorImageAsync(Guid deviceGuid, string imageUri)
    {
        var operatorModelDb = await _database.Table<OperatorModelDbV2>().FirstOrDefaultAsync(x => x.Uuid == deviceGuid);
        operatorModelDb.ImageUri = imageUri;
        return await _database.UpdateAsync(operatorModelDb);
    }

    /// <summary>
    /// Activation rows keep their own copy of the operator name, so a rename rewrites both tables.
    /// The result adds the operator update to the activation updates; an operator with 3
    /// activations gives 1 + 3 = 4.
    /// </summary>
    public async Task<int> UpdateOperatorNameAsync(Guid deviceGuid, string name)
    {
        var operatorModelDb = await _database.Table<OperatorModelDbV2>().FirstOrDefaultAsync(x => x.Uuid == deviceGuid);
        operatorModelDb.Name = name;
        var count = await _database.UpdateAsync(operatorModelDb);

        // The Select sets OperatorName as a side effect. Because it is lazy, each name is changed
        // only when UpdateAllAsync enumerates that row, just before the row is written.
        var operatorActivationsDb = (await _database.Table<ActivationModelDbV2>().Where(x => x.OperatorGuid == deviceGuid).ToListAsync()).Select(action =>
        {
            action.OperatorName = name;
            return action;
        });

        count += await _database.UpdateAllAsync(operatorActivationsDb);
        return count;
    }
    
    /// <summary>
    /// Matches the stored operator by serial parts rather than uuid, so a device seen again under a
    /// new uuid keeps a single row. The old uuid is used to find activations and notifications that
    /// still point to it, and they are repointed to the model's uuid. The total counts the operator
    /// row plus each activation and notification row updated. These rows are rewritten even when
    /// the uuid is unchanged.
    /// </summary>
    public async Task<int> UpdateOperatorBySerialAsync(OperatorModel operatorModel)
    {
        var returnValue = 0;
        
        var operatorToUpdate = await _database.Table<OperatorModelDbV2>().FirstOrDefaultAsync(x => x.SerialNumber1 == operatorModel.SerialNumber1 && x.SerialNumber2 == operatorModel.SerialNumber2);
        // Read before Update runs on the next line, which can overwrite Uuid with the model's
        // value.
        var previousUuid = operatorToUpdate.Uuid;
        OperatorModelDbV2.Update(OperatorModelMapper.ToDb(operatorModel), operatorToUpdate);

        returnValue += await _database.UpdateAsync(operatorToUpdate);
        // Activations go through GetActivationsByOperatorGuidAsync and UpdateActivationAsync, so
        // each one costs a separate lookup by Id and a separate update.
        var activations = await GetActivationsByOperatorGuidAsync(previousUuid);
        foreach (var activation in activations)
        {
            activation.OperatorGuid = operatorModel.Uuid;
            returnValue += await UpdateActivationAsync(activation);
        }

        // Notification rows are loaded by the old guid and rewritten directly, so each row is
        // found before its guid changes.
        var notifications = await _database.Table<NotificationModelDbV2>().Where(x => x.OperatorGuid == previousUuid).ToListAsync();
        foreach (var notification in notifications)
        {
            notification.OperatorGuid = operatorModel.Uuid;
            returnValue += await _database.UpdateAsync(notification);
        }

        return returnValue;
    }

    /// <summary>
    /// Deletes an operator's activations, its own row and its notifications. The count covers only
    /// activation and operator rows, so with 2 activations and 5 notifications it returns 3. An
    /// unknown guid returns 0 before anything is deleted.
    /// </summary>
    public async Task<int> DeleteOperatorAsync(Guid operatorUuid)
    {
        // First, check if the operator exists.
        var existingOperator = await GetOperatorByGuidAsync(operatorUuid);
        // If the operator doesn't exist, return 0.
        if (existingOperator == null)
        {
            return 0;
        }
        var result = 0;
        // All of the operator's activations are removed in one delete on OperatorGuid.
        result += await _database.Table<ActivationModelDbV2>().DeleteAsync(x => x.OperatorGuid == operatorUuid);
        result += await _database.Table<OperatorModelDbV2>().DeleteAsync(x => x.Uuid == operatorUuid);
        // Notifications are removed one at a time through DeleteNotificationAsync, which finds
        // each row by its guid and timestamp pair. These deletions are not added to the result.
        var notifications = await GetNotificationsByDeviceGuidAsync(operatorUuid);
        foreach (var notification in notifications)
        {
            await DeleteNotificationAsync(notification);
        }
        return result;
    }

    /// <summary>
    /// Counts operators whose product code is neither Ultra code, the reverse of AnyUltraOperators.
    /// An empty table gives 0.
    /// </summary>
    public async Task<int> GetSmartDeviceCountAsync()
    {
        return await _database.Table<OperatorModelDbV2>().CountAsync(x => x.ProductCode != InfraVersionProductCodeEnum.GSPEAKULTRA && x.ProductCode != InfraVersionProductCodeEnum.GULTRA);
    }


    public async Task<ActivationModel> GetActivationAsync(int activationId)
    {
        var activationDb = await _database.Table<ActivationModelDbV2>().FirstOrDefaultAsync(x => x.Id == activationId);
        return ActivationModelMapper.FromDb(activationDb);;
    }

    /// <summary>
    /// All activation rows, with no filter and no ordering.
    /// </summary>
    public async Task<List<ActivationModel>> GetActivationsAsync()
    {
        var actionsDb = await _database.Table<ActivationModelDbV2>().ToListAsync();
        return actionsDb.Select(ActivationModelMapper.FromDb).ToList();
    }

    /// <summary>
    /// Sorted by Type descending in the query, so entries come grouped by type with the highest
    /// enum value first. The device-id lookup below sorts the same way.
    /// </summary>
    public async Task<List<ActivationModel>> GetActivationsByOperatorGuidAsync(Guid operatorGuid)
    {
        var actionsDb = await _database.Table<ActivationModelDbV2>().Where(x => x.OperatorGuid == operatorGuid).OrderByDescending(x => x.Type).ToListAsync();
        return actionsDb.Select(ActivationModelMapper.FromDb).ToList();
    }

    public async Task<List<ActivationModel>> GetActivationsByDeviceIdAsync(int deviceId)
    {
        var actionsDb = await _database.Table<ActivationModelDbV2>().Where(x => x.DeviceId == deviceId).OrderByDescending(x => x.Type).ToListAsync();
        return actionsDb.Select(ActivationModelMapper.FromDb).ToList();
    }

    /// <summary>
    /// The GSM filters below read the whole activation table, map every row, and filter the models
    /// in memory on Type (and on OperatorGuid where one is given). This one keeps only Action and
    /// LatchingAction.
    /// </summary>
    public async Task<List<ActivationModel>> GetGsmActivationsAsync()
    {
        var actionsDb = await _database.Table<ActivationModelDbV2>().ToListAsync();
        return actionsDb.Select(ActivationModelMapper.FromDb).Where(x => x.Type == GsmActionTypeEnum.Action || x.Type == GsmActionTypeEnum.LatchingAction).ToList();
    }

    public async Task<List<ActivationModel>> GetGsmActivationsByOperatorGuidAsync(Guid uuid)
    {
        var actionsDb = await _database.Table<ActivationModelDbV2>().ToListAsync();
        return actionsDb.Select(ActivationModelMapper.FromDb).ToList().Where(x => (x.Type == GsmActionTypeEnum.Action || x.Type == GsmActionTypeEnum.LatchingAction) && x.OperatorGuid == uuid).ToList();
    }

    /// <summary>
    /// Keeps the three status types: Status, GateStatus and DoorStatus.
    /// </summary>
    public async Task<List<ActivationModel>> GetGsmStatusesAsync()
    {
        var actionsDb = await _database.Table<ActivationModelDbV2>().ToListAsync();
        return actionsDb.Select(ActivationModelMapper.FromDb).ToList().Where(x =>
            x.Type == GsmActionTypeEnum.Status || x.Type == GsmActionTypeEnum.GateStatus || x.Type == GsmActionTypeEnum.DoorStatus).ToList();
    }

    /// <summary>
    /// Combines the action and status filters for one operator: any of the five types, with a
    /// matching OperatorGuid.
    /// </summary>
    public async Task<List<ActivationModel>> GetGsmActivationsAndStatusesByOperatorGuidAsync(Guid uuid)
    {
        var actionsDb = await _database.Table<ActivationModelDbV2>().ToListAsync();
        var actions = actionsDb.Select(ActivationModelMapper.FromDb).ToList().Where(x =>
            (x.Type == GsmActionTypeEnum.Action ||
             x.Type == GsmActionTypeEnum.LatchingAction ||
             x.Type == GsmActionTypeEnum.Status ||
             x.Type == GsmActionTypeEnum.GateStatus ||
             x.Type == GsmActionTypeEnum.DoorStatus)
            && x.OperatorGuid == uuid).ToList();
        return actions;
    }

    public async Task<List<ActivationModel>> GetGsmStatusesByOperatorGuidAsync(Guid uuid)
    {
        var actionsDb = await _database.Table<ActivationModelDbV2>().ToListAsync();
        return actionsDb.Select(ActivationModelMapper.FromDb).ToList().Where(x =>
            (x.Type == GsmActionTypeEnum.Status || x.Type == GsmActionTypeEnum.GateStatus || x.Type == GsmActionTypeEnum.DoorStatus) && x.OperatorGuid == uuid).ToList();
    }

    /// <summary>
    /// Returns the row count from InsertAsync, not the new Id.
    /// </summary>
    public async Task<int> AddActivationAsync(ActivationModel activationModel)
    {
        var activationModelDb = ActivationModelMapper.ToDb(activationModel);
        return await _database.InsertAsync(activationModelDb);
    }

    /// <summary>
    /// Looks the row up by the model's Id, copies the mapped values onto it and saves it. Returns
    /// the number of rows updated.
    /// </summary>
    public async Task<int> UpdateActivationAsync(ActivationModel activationModel)
    {
        var activationToUpdate = await _database.Table<ActivationModelDbV2>().FirstOrDefaultAsync(x => x.Id == activationModel.Id);
        ActivationModelDbV2.Update(ActivationModelMapper.ToDb(activationModel), activationToUpdate);
        return await _database.UpdateAsync(activationToUpdate);
    }

    /// <summary>
    /// Returns how many activation rows were deleted for the operator.
    /// </summary>
    public async Task<int> DeleteOperatorActivationsAsync(Guid operatorGuid)
    {
        return await _database.Table<ActivationModelDbV2>().DeleteAsync(x => x.OperatorGuid == operatorGuid);
    }

    /// <summary>
    /// Only rows with Favorite set, in ascending FavoriteIndex order, so the list follows the
    /// stored favourite order.
    /// </summary>
    public async Task<List<ActivationModel>> GetFavoriteActivationsAsync()
    {
        var favorites = await _database.Table<ActivationModelDbV2>().Where(x => x.Favorite == true).OrderBy(x => x.FavoriteIndex).ToListAsync();
        return favorites.Select(ActivationModelMapper.FromDb).ToList();
    }

    /// <summary>
    /// Captures the operator's activations before deleting them, so the caller gets back exactly
    /// the rows removed. The capture reads and maps the whole table and filters by guid in memory.
    /// The delete is a single query on OperatorGuid.
    /// </summary>
    public async Task<List<ActivationModel>> RemoveActivationsByOperatorGuidAsync(Guid operatorGuid)
    {
        var activations = await GetActivationsAsync();
        var activationsForOperator = activations.Where(x => x.OperatorGuid == operatorGuid).ToList();
        await _database.Table<ActivationModelDbV2>().DeleteAsync(x => x.OperatorGuid == operatorGuid);
        return activationsForOperator;
    }

    /// <summary>
    /// Returns at most the 17 newest notifications by Timestamp, or fewer when the table holds
    /// fewer. The per-device version applies the same limit after filtering by OperatorGuid.
    /// </summary>
    public async Task<List<NotificationModel>> GetInitialNotificationsAsync()
    {
        var notificationsDb = await _database.Table<NotificationModelDbV2>().OrderByDescending(x => x.Timestamp).Take(17).ToListAsync();
        return notificationsDb.Select(NotificationModelMapper.FromDb).ToList();
    }
    
    public async Task<List<NotificationModel>> GetInitialNotificationsByDeviceGuidAsync(Guid deviceGuid)
    {
        var notificationsDb = await _database.Table<NotificationModelDbV2>().Where(x => x.OperatorGuid == deviceGuid).OrderByDescending(x => x.Timestamp).Take(17).ToListAsync();
        return notificationsDb.Select(NotificationModelMapper.FromDb).ToList();
    }

    /// <summary>
    /// This count and the two below run as COUNT queries without loading rows: all rows, unread
    /// rows (Read false), and unread rows for one device.
    /// </summary>
    public async Task<int> GetNotificationCountAsync()
    {
        return await _database.Table<NotificationModelDbV2>().CountAsync();
    }

    public async Task<int> GetUnreadNotificationCountAsync()
    {
        return await _database.Table<NotificationModelDbV2>().Where(x => x.Read == false).CountAsync();
    }

    public async Task<int> GetUnreadNotificationCountByDeviceGuidAsync(Guid deviceGuid)
    {
        return await _database.Table<NotificationModelDbV2>().Where(x => x.OperatorGuid == deviceGuid && x.Read == false).CountAsync();
    }

    /// <summary>
    /// All notifications, newest first by Timestamp.
    /// </summary>
    public async Task<List<NotificationModel>> GetNotificationsAsync()
    {
        var notificationsDb = await _database.Table<NotificationModelDbV2>().OrderByDescending(x => x.Timestamp).ToListAsync();
        return notificationsDb.Select(NotificationModelMapper.FromDb).ToList();
    }

    /// <summary>
    /// Unread rows only, with no ordering applied in the query.
    /// </summary>
    public async Task<List<NotificationModel>> GetUnreadNotificationsAsync()
    {
        var notificationsDb = await _database.Table<NotificationModelDbV2>().Where(x => x.Read == false).ToListAsync();
        return notificationsDb.Select(NotificationModelMapper.FromDb).ToList();
    }

    public async Task<List<NotificationModel>> GetNotificationsByDeviceGuidAsync(Guid deviceGuid)
    {
        var notificationsDb = await _database.Table<NotificationModelDbV2>().Where(x => x.OperatorGuid == deviceGuid).OrderByDescending(x => x.Timestamp).ToListAsync();
        return notificationsDb.Select(NotificationModelMapper.FromDb).ToList();
    }
    
    /// <summary>
    /// A notification is identified by its operator guid and timestamp pair. If a row with the same
    /// pair already exists, nothing is inserted and 0 is returned; otherwise the insert reports 1.
    /// Adding the same notification twice therefore stores it once.
    /// </summary>
    public async Task<int> AddNotificationAsync(NotificationModel notificationModel)
    {
        var notificationModelExists = await _database.Table<NotificationModelDbV2>().FirstOrDefaultAsync(x => x.OperatorGuid == notificationModel.OperatorGuid && x.Timestamp == notificationModel.Timestamp);
        if (notificationModelExists != null)
        {
            return 0;
        }
        
        var notificationModelDb = NotificationModelMapper.ToDb(notificationModel);
        return await _database.InsertAsync(notificationModelDb);
    }

    /// <summary>
    /// This pair of operator guid and timestamp should always be unique. 
    /// </summary>
    public async Task<int> UpdateNotificationAsync(NotificationModel notificationModel)
    {
        // Looks the row up by the guid and timestamp pair and returns 0 if it is missing.
        // Otherwise it copies the mapped values onto the stored row, so the row keeps its Id.
        var notificationModelDb = await _database.Table<NotificationModelDbV2>().FirstOrDefaultAsync(x => x.OperatorGuid == notificationModel.OperatorGuid && x.Timestamp == notificationModel.Timestamp);
        if (notificationModelDb == null)
        {
            return 0;
        }
        NotificationModelDbV2.Update(NotificationModelMapper.ToDb(notificationModel), notificationModelDb);
        return await _database.UpdateAsync(notificationModelDb);
    }

    public async Task<int> ClearNotificationsAsync()
    {
        // Deletes every row through a predicate that is always true and returns the number
        // removed. DeleteAllNotificationsAsync below reaches the same result through
        // DeleteAllAsync.
        return await _database.Table<NotificationModelDbV2>().DeleteAsync(_ => true);
    }

    /// <summary>
    /// Finds the stored row by guid and timestamp, then deletes by that row's Id. Returns the
    /// number of rows deleted.
    /// </summary>
    public async Task<int> DeleteNotificationAsync(NotificationModel notificationModel)
    {
        var notification = await _database.Table<NotificationModelDbV2>().FirstOrDefaultAsync(x => x.OperatorGuid == notificationModel.OperatorGuid && x.Timestamp == notificationModel.Timestamp);
        return await _database.Table<NotificationModelDbV2>().DeleteAsync(x => x.Id == notification.Id);
    }
    
    /// <summary>
    /// Deletes a batch inside one transaction, on the synchronous connection that
    /// RunInTransactionAsync hands in. Each model is found by its guid and timestamp pair and then
    /// deleted by Id.
    /// </summary>
    public async Task DeleteNotificationsAsync(List<NotificationModel> notificationModels)
    {
        await _database.RunInTransactionAsync((connection) =>
        {
            try
            {
                foreach (var notificationModel in notificationModels)
                {
                    var notification = connection.Table<NotificationModelDbV2>().FirstOrDefault(x => x.OperatorGuid == notificationModel.OperatorGuid && x.Timestamp == notificationModel.Timestamp);
                    connection.Table<NotificationModelDbV2>().Delete(x => x.Id == notification.Id);
                }
            }
            catch (Exception e)
            {
                // The rollback undoes the deletions already made for earlier models in the list,
                // so a failure partway leaves the table as it was. The exception is logged and not
                // passed to the caller.
                connection.Rollback();
                _loggerService.LogException("Delete Notification exception", e);
            }
        });
    }    
    
    public async Task<int> DeleteAllNotificationsAsync()
    {
        return await _database.DeleteAllAsync<NotificationModelDbV2>();
    }

    public async Task<NotificationModel> GetNotificationByDeviceGuidAndTimeStampAsync(Guid operatorGuid, DateTime timestamp)
    {
        // Notification model does not do local time, but we have the local time stamp stored in the database.
        var localTimestamp = timestamp.ToLocalTime();
        // The match is exact on both columns, so the converted value must equal the stored
        // timestamp. ToLocalTime treats a value of unspecified kind as UTC and leaves a local
        // value unchanged. For example, 12:00 UTC becomes 14:00 on a device two hours ahead of
        // UTC.
        var notificationModelDb = await _database.Table<NotificationModelDbV2>().FirstOrDefaultAsync(x => x.OperatorGuid == operatorGuid && x.Timestamp == localTimestamp);
        return notificationModelDb == null ? null : NotificationModelMapper.FromDb(notificationModelDb);
    }
    
    /// <summary>
    /// Marks every unread notification as read and returns the number of rows updated; 4 unread
    /// rows give 4. The early return skips the update when nothing is unread.
    /// </summary>
    public async Task<int> ReadAllNotificationsAsync()
    {
        var unreadNotifications = await _database.Table<NotificationModelDbV2>().Where(x => x.Read == false).ToListAsync();

        if (!unreadNotifications.Any())
        {
            return 0;
        }
        
        var updatedNotificationsDb = unreadNotifications.Select(notification =>
        {
            notification.Read = true;
            return notification;
        }).ToList();
        
        // sqlite-net's UpdateAllAsync writes the whole list inside one transaction by default.
        return await _database.UpdateAllAsync(updatedNotificationsDb);
    }  
    
    /// <summary>
    /// Same as ReadAllNotificationsAsync, but limited to one device's unread rows.
    /// </summary>
    public async Task<int> ReadNotificationsByDeviceGuidAsync(Guid deviceGuid)
    {
        var unreadNotificationsByDeviceGuid = await _database.Table<NotificationModelDbV2>().Where(x => x.OperatorGuid == deviceGuid && x.Read == false).ToListAsync();

        if (!unreadNotificationsByDeviceGuid.Any())
        {
            return 0;
        }
        
        var updatedNotificationsDb = unreadNotificationsByDeviceGuid.Select(notification =>
        {
            notification.Read = true;
            return notification;
        }).ToList();
        
        return await _database.UpdateAllAsync(updatedNotificationsDb);
    }

    /// <summary>
    /// Settings are held in a single row, the first one read. With no row yet, a default model is
    /// returned: home view Home, a 30 second connection timeout, and the double-tap and
    /// text-to-speech options off. That default is not saved.
    /// </summary>
    public async Task<SettingsModel> GetSettingsAsync()
    {
        var settingsDb = await _database.Table<SettingsModelDbV2>().FirstOrDefaultAsync();
        return settingsDb == null ? new SettingsModel { DefaultHomeView = DefaultHomeViewEnum.Home, ConnectionTimeoutS = 30, AppRequiresDoubleTapActivations = false, WidgetRequiresDoubleTapActivations = false, CarAppRequiresDoubleTapActivations = false, TextToSpeech = false} : SettingsModelMapper.FromDb(settingsDb);
    }

    /// <summary>
    /// Inserts the first settings row if the table is empty. Otherwise it copies the new values
    /// onto the existing row, so the table still holds one row. Returns the row count from the
    /// insert or the update.
    /// </summary>
    public async Task<int> UpdateSettingsAsync(SettingsModel settingsModel)
    {
        var settingsDb = await _database.Table<SettingsModelDbV2>().FirstOrDefaultAsync();

        // Handle if there isnt a settings database entry yet because its a new database.
        if (settingsDb == null)
        {
            return await _database.InsertAsync(SettingsModelMapper.ToDb(settingsModel));
        }
        
        SettingsModelDbV2.Update(SettingsModelMapper.ToDb(settingsModel), settingsDb);
        return await _database.UpdateAsync(settingsDb);
    }
    
    /// <summary>
    /// The registered user is kept as one row and follows the same insert-or-update path as
    /// settings.
    /// </summary>
    public async Task<int> AddOrUpdateRegisteredUserAsync(RegisteredUserModel registeredUser)
    {
        var registeredUserDb = await _database.Table<RegisteredUserModelDbV2>().FirstOrDefaultAsync();
        
        // Handle if there isnt a registered user database entry yet because its a new database.
        if (registeredUserDb == null)
        {
            return await _database.InsertAsync(RegisteredUserModelMapper.ToDb(registeredUser));
        }
        
        RegisteredUserModelDbV2.Update(RegisteredUserModelMapper.ToDb(registeredUser), registeredUserDb);
        return await _database.UpdateAsync(registeredUserDb);
    }

    /// <summary>
    /// Removing the registered user clears the whole database: every table is dropped and
    /// recreated, not only the user table. It always returns 0.
    /// </summary>
    public async Task<int> DeleteRegisteredUserAsync()
    {
        await DropTablesAsync();
        await CreateTablesAsync();
        return 0;
    }

    /// <summary>
    /// Get registered user
    /// </summary>
    public async Task<RegisteredUserModel> GetRegisteredUserAsync()
    {
        try
        {
            // Any exception while reading is logged and turned into null, the same result as an
            // empty table.
            var registeredUser = await _database.Table<RegisteredUserModelDbV2>().FirstOrDefaultAsync();
            return registeredUser == null ? null : RegisteredUserModelMapper.FromDb(registeredUser);
        }
        catch (Exception e)
        {
            _loggerService.LogException("Unable to retrieve registered user", e);
            return null;
        }
    }

    /// <summary>
    /// Load language database
    /// </summary>
    public async Task LoadLanguageAsync(LanguageTranslationEnum language, DataSet excelDataSet)
    {
        // The helper takes the current model and the requested language and returns the model to
        // use. A null result means no table is available for that language, and the load does
        // nothing.
        _selectedLanguageDatabaseModel = LanguageHelpers.CheckAndSetLanguageModel(_selectedLanguageDatabaseModel, language);
        if (_selectedLanguageDatabaseModel == null) return;

        // The language's table is dropped and recreated, so each load replaces all earlier
        // translations for that language.
        await _selectedLanguageDatabaseModel.DropTableAsync(_database);
        await _selectedLanguageDatabaseModel.CreateTableAsync(_database);

        // Only the first sheet of the data set is read. Column 0 is the key and column 2 the
        // translation; column 1 is not used.
        foreach (DataRow row in excelDataSet.Tables[0].Rows)
        {
            // The sheet's first row is never inserted.
            if (row.Equals(excelDataSet.Tables[0].Rows[0])) continue;

            // Rows with an empty key or an empty translation are skipped. For example, a row with
            // key Save and a blank third column adds nothing.
            if (row[0] == null || string.IsNullOrEmpty(row[0].ToString()) || row[2] == null ||
                string.IsNullOrEmpty(row[2].ToString())) continue;

            var key = row[0].ToString();
            var translation = row[2].ToString();
            // The same model object is refilled and inserted for every row, so each insert writes
            // the key and translation set just before it.
            _selectedLanguageDatabaseModel.Key = key;
            _selectedLanguageDatabaseModel.Translation = translation;

            await _selectedLanguageDatabaseModel.InsertAsync(_database, _selectedLanguageDatabaseModel);
        }
    }

    /// <summary>
    /// Retrieve language translation from database as per language and key. 
    /// </summary>
    public async Task<string> GetLanguageTranslationAsync(LanguageTranslationEnum language, string key)
    {
        // Resolves the language model the same way LoadLanguageAsync does, returns null when there
        // is none, and otherwise asks that model to look up the key on this connection.
        _selectedLanguageDatabaseModel = LanguageHelpers.CheckAndSetLanguageModel(_selectedLanguageDatabaseModel,language);
        if (_selectedLanguageDatabaseModel == null) return null;
        return await _selectedLanguageDatabaseModel.GetTranslationAsync(_database, key);
    }

    /// <summary>
    /// Backup details are one row: inserted when the table is empty, otherwise overwritten in place
    /// through BackupModelDbV2.Update.
    /// </summary>
    public async Task<int> AddUpdateBackupAsync(BackupModel backup)
    {
        var backupModelDb = await _database.Table<BackupModelDbV2>().FirstOrDefaultAsync();
        if (backupModelDb == null)
        {
            return await _database.InsertAsync(BackupModelMapper.ToDb(backup));
        }
        BackupModelDbV2.Update(BackupModelMapper.ToDb(backup), backupModelDb);
        return await _database.UpdateAsync(backupModelDb);
    }
    
    /// <summary>
    /// Null when no backup row has been saved yet.
    /// </summary>
    public async Task<BackupModel> GetBackupAsync()
    {
        var backupModelDb = await _database.Table<BackupModelDbV2>().FirstOrDefaultAsync();
        return backupModelDb != null ? BackupModelMapper.FromDb(backupModelDb) : null;
    }

    /// <summary>
    /// True when the backup table holds at least one row.
    /// </summary>
    public async Task<bool> AnyBackupAsync()
    {
        var backupCount = await _database.Table<BackupModelDbV2>().CountAsync();
        return backupCount != 0;
    }

    /// <summary>
    /// Restore v1 operator/activation/notification backup.
    /// </summary>
    public async Task RestoreBackupV1Async(List<OperatorModelDbV2> operators, List<ActivationModelDbV2> actions, List<NotificationModelDbV2> notifications, SettingsModelDbV2 settings)
    {
        // Replaces operators, activations, notifications and settings with the given rows. Each
        // table is dropped and recreated, so earlier rows are gone, then refilled; other tables
        // keep their data. The settings row is always inserted, and each list is inserted only
        // when it has items.
        await _database.DropTableAsync<OperatorModelDbV2>();
        await _database.DropTableAsync<ActivationModelDbV2>();
        await _database.DropTableAsync<NotificationModelDbV2>();
        await _database.DropTableAsync<SettingsModelDbV2>();

        await _database.CreateTableAsync<OperatorModelDbV2>();
        await _database.CreateTableAsync<ActivationModelDbV2>();
        await _database.CreateTableAsync<NotificationModelDbV2>();
        await _database.CreateTableAsync<SettingsModelDbV2>();
        
        await _database.InsertAsync(settings);
        
        if (operators.Count > 0)
        {
            await _database.InsertAllAsync(operators);
        }

        if (actions.Count > 0)
        {
            await _database.InsertAllAsync(actions);
        }

        if (notifications.Count > 0)
        {
            await _database.InsertAllAsync(notifications);
        }
    }
    
    /// <summary>
    /// Restore v2 operator/activation/notification/geofence backup.
    /// </summary>
    public async Task RestoreBackupV2Async(List<OperatorModelDbV2> operators, List<ActivationModelDbV2> actions, List<NotificationModelDbV2> notifications, 
        SettingsModelDbV2 settings, List<GeoFenceModelDbV2> geoFences)
    {
        // Same replace pattern as the V1 restore, with the geofence table added.
        await _database.DropTableAsync<OperatorModelDbV2>();
        await _database.DropTableAsync<ActivationModelDbV2>();
        await _database.DropTableAsync<NotificationModelDbV2>();
        await _database.DropTableAsync<SettingsModelDbV2>();
        await _database.DropTableAsync<GeoFenceModelDbV2>();
        
        await _database.CreateTableAsync<OperatorModelDbV2>();
        await _database.CreateTableAsync<ActivationModelDbV2>();
        await _database.CreateTableAsync<NotificationModelDbV2>();
        await _database.CreateTableAsync<SettingsModelDbV2>();
        await _database.CreateTableAsync<GeoFenceModelDbV2>();
        
        await _database.InsertAsync(settings);

        if (operators.Count > 0)
        {
            await _database.InsertAllAsync(operators);
        }

        if (actions.Count > 0)
        {
            await _database.InsertAllAsync(actions);
        }

        if (notifications.Count > 0)
        {
            await _database.InsertAllAsync(notifications);
        }

        if (geoFences.Count > 0)
        {
            // Geofences go through the extension's child-aware insert with recursion on, so their
            // related child objects are written along with them.
            await _database.InsertAllWithChildrenAsync(geoFences, true);
        }
    }

    /// <summary>
    /// Restore v1 operator/activation/notification/registered user remapped backup.
    /// </summary>
    public async Task RestoreRemappedDataV1ToV2Async(List<OperatorModelDbV2> operators, List<ActivationModelDbV2> actions, List<NotificationModelDbV2> notifications, 
        SettingsModelDbV2 settings, List<GeoFenceModelDbV2> geoFences,  List<GeoFenceTriggerModelDbV2> geoFenceTriggers, RegisteredUserModelDbV2 registeredUser, BackupModelDbV2 backup)
    {
        // Replaces eight tables, including the registered user and backup tables. It first waits
        // for the constructor's table creation to finish.
        try
        {
            // This restore waits up to 5 seconds for table creation to finish before dropping
            // tables. On timeout it logs and carries on anyway.
            await _tableCreationTaskCompletionSource.Task.WaitAsync(TimeSpan.FromSeconds(5));
        }
        catch (Exception e)
        {
            // The registered user's number goes into the log message. The null-conditional stops a
            // null user from throwing here.
            _loggerService.LogException($"Table creation did not complete within 5 seconds for {registeredUser?.Number}", e);
        }
        
        try
        {
            // The drops are in one try, so a failure stops the remaining drops. It is logged, and
            // the method goes on to creation, where CreateTableAsync keeps any table that was not
            // dropped.
            await _database.DropTableAsync<OperatorModelDbV2>();
            await _database.DropTableAsync<ActivationModelDbV2>();
            await _database.DropTableAsync<NotificationModelDbV2>();
            await _database.DropTableAsync<SettingsModelDbV2>();
            await _database.DropTableAsync<GeoFenceModelDbV2>();
            await _database.DropTableAsync<GeoFenceTriggerModelDbV2>();
            await _database.DropTableAsync<RegisteredUserModelDbV2>();
            await _database.DropTableAsync<BackupModelDbV2>();
        }
        catch (Exception e)
        {
            _loggerService.LogException($"Drop tables failed during restore remapped data for {registeredUser?.Number}", e);
        }        
        
        await _database.CreateTableAsync<OperatorModelDbV2>();
        await _database.CreateTableAsync<ActivationModelDbV2>();
        await _database.CreateTableAsync<NotificationModelDbV2>();
        await _database.CreateTableAsync<SettingsModelDbV2>();
        await _database.CreateTableAsync<GeoFenceModelDbV2>();
        await _database.CreateTableAsync<GeoFenceTriggerModelDbV2>();
        await _database.CreateTableAsync<RegisteredUserModelDbV2>();
        await _database.CreateTableAsync<BackupModelDbV2>();
        
        // The registered user and settings rows are always inserted; the backup row only when one
        // is given.
        await _database.InsertAsync(registeredUser);
        
        await _database.InsertAsync(settings);

        if (backup != null)
        {
            await _database.InsertAsync(backup);
        }        
        
        if (operators.Count > 0)
        {
            await _database.InsertAllAsync(operators);
        }

        if (actions.Count > 0)
        {
            await _database.InsertAllAsync(actions);
        }

        if (notifications.Count > 0)
        {
            await _database.InsertAllAsync(notifications);
        }

        if (geoFences.Count > 0)
        {
            // Geofences and their triggers arrive as separate lists and are inserted flat, each
            // into its own table, rather than through the child-aware insert used by the V2
            // restore.
            await _database.InsertAllAsync(geoFences);
        }
        
        if (geoFenceTriggers.Count > 0)
        {
            await _database.InsertAllAsync(geoFenceTriggers);
        }
    }
    
    /// <summary>
    /// Stores a shared device and its activations as two plain inserts, with no lookup for an
    /// existing row first.
    /// </summary>
    public async Task SaveSharedAccessAsync(OperatorModelDbV2 device, List<ActivationModelDbV2> activations)
    {
        await _database.InsertAsync(device);
        await _database.InsertAllAsync(activations);
    }

    /// <summary>
    /// Loads every shared access with its children, recursively, so related owner and user objects
    /// are filled in before mapping.
    /// </summary>
    public async Task<List<SharedAccessModel>> GetSharedAccessesAsync()
    {
        var sharedAccessModelDb = await _database.GetAllWithChildrenAsync<SharedAccessModelDbV2>(recursive: true);
        return sharedAccessModelDb.Select(SharedAccessModelMapper.FromDb).ToList();
    }

    /// <summary>
    /// The owner filter runs in memory after every record is loaded. Because of the
    /// null-conditional chain, a record without an owner or owner user never matches a non-null
    /// number.
    /// </summary>
    public async Task<List<SharedAccessModel>> GetSharedAccessesByOwnerNumberAsync(string ownerNumber)
    {
        var sharedAccessModelDb = await _database.GetAllWithChildrenAsync<SharedAccessModelDbV2>(recursive: true);
        return sharedAccessModelDb.Where(x => x.Owner?.User?.Number == ownerNumber)
            .Select(SharedAccessModelMapper.FromDb).ToList();
    }

    /// <summary>
    /// Looks for the record by Guid, with its children loaded. A new record is inserted with its
    /// children. An existing one has the mapped values merged in by SharedAccessModelDbV2.Update,
    /// which takes it by ref and so may replace the loaded object, before it is saved. Both paths
    /// return 0, not a row count.
    /// </summary>
    public async Task<int> AddOrUpdateSharedAccessAsync(SharedAccessModel sharedAccess)
    {
        var updatingSharedAccessModelDb = (await _database.GetAllWithChildrenAsync<SharedAccessModelDbV2>(x => x.Guid == sharedAccess.Guid, true)).FirstOrDefault();
        var sharedAccessModelDb = SharedAccessModelMapper.ToDb(sharedAccess);
        // Create new
        if (updatingSharedAccessModelDb == null)
        {
            await _database.InsertWithChildrenAsync(sharedAccessModelDb, true);
            return 0;
        }
        
        // Update existing
        SharedAccessModelDbV2.Update(sharedAccessModelDb, ref updatingSharedAccessModelDb);

        // Workaround bug in SQLite_NetExtensionsAsync where sometimes primary keys aren't read correctly causing a conflict where 
        // UpdateWithChildrenAsync inserts a duplicate row.
        await _database.InsertOrReplaceWithChildrenAsync(updatingSharedAccessModelDb, true);
        return 0;
    }
    
    /// <summary>
    /// Null when no record has the given Guid; otherwise the first match, with its children loaded.
    /// </summary>
    public async Task<SharedAccessModel> GetSharedAccessByGuidAsync(Guid sharedAccessGuid)
    {
        var sharedAccessModelDb = (await _database.GetAllWithChildrenAsync<SharedAccessModelDbV2>(x => x.Guid == sharedAccessGuid, true)).FirstOrDefault();
        return sharedAccessModelDb != null ? SharedAccessModelMapper.FromDb(sharedAccessModelDb) : null;
    }

    /// <summary>
    /// Deletes the shared access row with the given Guid, then removes user rows that no owner link
    /// or user link still points to. The early return happens only when the shared access table has
    /// no rows at all. The method returns 0 in every case.
    /// </summary>
    public async Task<int> DeleteSharedAccessAsync(Guid sharedAccessGuid)
    {
        var sharedAccessModelDb = (await _database.GetAllWithChildrenAsync<SharedAccessModelDbV2>(recursive: true)).FirstOrDefault();
        if (sharedAccessModelDb == null)
        {
            return 0;
        }
        await _database.Table<SharedAccessModelDbV2>().DeleteAsync(x => x.Guid == sharedAccessGuid);
        
        // Retrieve all users and owners, remove any users that are no longer used by a shared access
        var users = await _database.Table<UserModelDbV2>().ToListAsync();
        var usersToDelete = new List<UserModelDbV2>();
        foreach (var user in users)
        {
            // Both link tables are re-read in full for each user, and a user is kept while any
            // owner or user link row holds its Id. For example, with users 1, 2 and 3 and links
            // pointing at 1 and 3, only user 2 is deleted.
            var existingOwner = (await _database.Table<SharedAccessOwnerModelDbV2>().ToListAsync()).Any(x => x.UserId == user.Id);
            var existingUser = (await _database.Table<SharedAccessUserModelDbV2>().ToListAsync()).Any(x => x.UserId == user.Id);
            // Owners are created for every Shared Access record, but are shared between Shared Accesses
            // Users are created for each new user that is shared to.
            if (!existingOwner && !existingUser)
            {
                usersToDelete.Add(user);
            }
        }

        // Delete any users that are no longer required due to removing a Shared Access. 
        try
        {
            foreach (var userToDelete in usersToDelete)
            {
                await _database.Table<UserModelDbV2>().DeleteAsync(x => x.Id == userToDelete.Id);
            }
        }

        catch (Exception e)
        {
            // A failing delete is written to the console, not to the logger, and stops the
            // remaining deletions.
            Console.WriteLine(e);
        }
        
        return 0;
    }
    
    public async Task AddUpdateGeoFenceAsync(GeoFenceModel geoFence)
    {
        // The geofence is matched on Identifier. The existing row is updated in place and saved
        // with InsertOrReplace so it keeps its key; its triggers are written with it.
        var geoFenceDb = (await _database.GetAllWithChildrenAsync<GeoFenceModelDbV2>(x => x.Identifier == geoFence.Identifier, true)).FirstOrDefault();
        if (geoFenceDb == null)
        {
            await _database.InsertWithChildrenAsync(GeoFenceModelMapper.ToDb(geoFence), true);
        }
        else
        {
            GeoFenceModelDbV2.Update(GeoFenceModelMapper.ToDb(geoFence), geoFenceDb);
            await _database.InsertOrReplaceWithChildrenAsync(geoFenceDb, true);
        }
    }
    
    /// <summary>
    /// Loaded with children, recursively; null when no row has the given Identifier.
    /// </summary>
    public async Task<GeoFenceModel> GetGeoFenceAsync(Guid identifier)
    {
        var geoFenceDb = (await _database.GetAllWithChildrenAsync<GeoFenceModelDbV2>(x => x.Identifier == identifier, true)).FirstOrDefault();
        return geoFenceDb == null ? null : GeoFenceModelMapper.FromDb(geoFenceDb);
    }
    
    /// <summary>
    /// All geofences in a group, system ones included. The next method narrows this to system
    /// geofences only.
    /// </summary>
    public async Task<List<GeoFenceModel>> GetGeoFencesByGroupIdAsync(Guid groupIdentifier)
    {
        var geoFenceDb = await _database.GetAllWithChildrenAsync<GeoFenceModelDbV2>(x => x.GroupIdentifier == groupIdentifier, true);
        return geoFenceDb.Select(GeoFenceModelMapper.FromDb).ToList();
    }

    public async Task<List<GeoFenceModel>> GetSystemGeoFencesByGroupIdAsync(Guid groupIdentifier)
    {
        var geoFenceDb = await _database.GetAllWithChildrenAsync<GeoFenceModelDbV2>(x => 
            x.GroupIdentifier == groupIdentifier && x.IsSystemGeoFence == true, true);
        return geoFenceDb.Select(GeoFenceModelMapper.FromDb).ToList();
    }
    
    /// <summary>
    /// The row is loaded without its children and then passed to the extension's DeleteAsync with
    /// the recursive flag set.
    /// </summary>
    public async Task DeleteGeoFenceAsync(Guid identifier)
    {
        var geoFenceDb = (await _database.GetAllWithChildrenAsync<GeoFenceModelDbV2>(x => x.Identifier == identifier, false)).FirstOrDefault();

        await _database.DeleteAsync(geoFenceDb, true);
    }
    
    /// <summary>
    /// Excludes system geofences. The method below returns every row through a predicate that is
    /// always true.
    /// </summary>
    public async Task<List<GeoFenceModel>> GetAllGeoFencesAsync()
    {
        var geofencesDb = await _database.GetAllWithChildrenAsync<GeoFenceModelDbV2>(x => x.IsSystemGeoFence == false, true);
        return geofencesDb.Select(GeoFenceModelMapper.FromDb).ToList();
    }
    
    public async Task<List<GeoFenceModel>> GetAllGeoFencesIncludingSystemAsync()
    {
        var geofencesDb = await _database.GetAllWithChildrenAsync<GeoFenceModelDbV2>(x => true, true);
        return geofencesDb.Select(GeoFenceModelMapper.FromDb).ToList();
    }
    
    /// <summary>
    /// Counts every geofence row, system ones included, so it can be larger than the list
    /// GetAllGeoFencesAsync returns.
    /// </summary>
    public async Task<int> GetGeoFenceCountAsync()
    {
        return await _database.Table<GeoFenceModelDbV2>().CountAsync();
    }
}
