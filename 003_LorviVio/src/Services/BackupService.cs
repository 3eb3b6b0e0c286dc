/*
 * Creates, syncs and restores a single app backup that holds devices, actions, settings,
 * notifications and geofences as a versioned JSON payload. GenerateBackup snapshots the database
 * into a version 2 payload, stores it locally and starts an upload. CheckForNewerOnlineBackupAsync
 * compares the online metadata with the local backup and then uploads, prompts for a download, or
 * does nothing. DownloadBackup only replaces the stored local backup. RestoreBackup later reads
 * that stored backup by version, writes it back into the database and reapplies the language
 * setting.
 */
using Mapster;
using Microsoft.Maui.Storage;
using LorviVio.Attributes;
using LorviVio.Database;
using LorviVio.Database.Models.V2;
using LorviVio.Enums;
using LorviVio.Events;
using LorviVio.Events.Backups;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Backups;
using LorviVio.Models.Backups.V1;
using LorviVio.Models.Backups.V2;
using LorviVio.Models.GeoFences;
using LorviVio.Models.LegacyApi;
using LorviVio.Models.LegacyApi.Backups;
using LorviVio.Resources.LanguageResources;
using Newtonsoft.Json;
using Plugin.Firebase.Auth;
using Plugin.GoogleClient.CommonTypes;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace LorviVio.Services
{
    internal class BackupService : IBackupService
    {
        /// <summary>
        /// Version stamped on every backup that GenerateBackup creates; RestoreBackup dispatches on
        /// this number, so a new value needs a matching case there or restores hit the
        /// unsupported-backup alert.
        /// </summary>
        private const int ConfigVersion = 2;

        private readonly IDatabaseService _database;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUserRegistrationService _userRegistrationService;
        private readonly ICustomToastService _toastService;
        /// <summary>
        /// Every remote call in this class goes through SendPostAsync with "RemotesAppBackup" as
        /// the first argument and a per-operation name as the third.
        /// </summary>
        private readonly ILegacyApiService _webApiService;
        private readonly IAlertService _alertService;
        private readonly INavigationService _navigationService;
        private readonly ILoggerService _loggerService;
        private readonly IGeoActionService _geoFenceService;
        private readonly ITaskManager _taskManager;
        private readonly IDataRemapService _dataRemapService;

        public BackupService(IDatabaseService database, IEventAggregator eventAggregator, IUserRegistrationService userRegistrationService, 
            ICustomToastService customToastService, ILegacyApiService webApiService, IAlertService alertService, 
            INavigationService navigationService, ILoggerService loggerService, IGeoActionService geoFenceService, 
            ITaskManager taskManager, IDataRemapService dataRemapService)
        {
            _database= database;
            _eventAggregator = eventAggregator;
            _userRegistrationService = userRegistrationService;
            _toastService = customToastService;
            _webApiService = webApiService;
            _alertService = alertService;
            _navigationService = navigationService;
            _loggerService = loggerService;
            _geoFenceService = geoFenceService;
            _taskManager = taskManager;
            _dataRemapService = dataRemapService;
        }

        public async Task<BackupModel> GetBackupAsync()
        {
            return await _database.GetBackupAsync();
        }

        /// <summary>
        /// Any exception while reading the database, mapping, serializing or saving is caught and
        /// only shows the failure toast, so nothing is stored partially by this method itself.
        /// </summary>
        public async Task GenerateBackup()
        {
            try
            {
                // Only non-shared operators are read, while geofences include system ones.
                var dbOperators = await _database.GetNonSharedOperatorsAsync();
                var dbActivations = await _database.GetActivationsAsync();
                var dbSettings = await _database.GetSettingsAsync();
                var dbNotifications = await _database.GetNotificationsAsync();
                var dbGeoFences = await _database.GetAllGeoFencesIncludingSystemAsync();

                var mappedBackup = new BackupPayloadV2
                {
                    Devices = dbOperators.Adapt<List<OperatorModelBackupV2>>(),
                    Actions = dbActivations.Adapt<List<ActivationModelBackupV2>>(),
                    Settings = dbSettings.Adapt<SettingsModelBackupV2>(),
                    Notifications = dbNotifications.Adapt<List<NotificationModelBackupV2>>(),
                    GeoFences = dbGeoFences.Adapt<List<GeoFenceModelBackupV2>>()
                };
                var user = await _userRegistrationService.GetUserAsync();
                // The local copy starts unsynced; UploadBackup later sets IsSynced and
                // LastSyncDate from the server's reply.
                var backup = new BackupModel
                {
                    Guid = Guid.NewGuid(),
                    UserNumber = user.Number,
                    Name = user.Name,
                    CreatedDate = DateTime.Now,
                    IsSynced = false,
                    Version = ConfigVersion,
                    SerializedVersionedBackup = JsonConvert.SerializeObject(mappedBackup)
                };

                // The backup is saved locally before the upload starts, so the success toast
                // reflects the local save only.
                await _database.AddUpdateBackupAsync(backup);
                _toastService.Long(LanguageResource.BackupSuccessful);
                // The upload is started and not awaited, so its outcome does not change the toast
                // above and GenerateBackup returns before it finishes.
                Task.Run(async () => await UploadBackup(backup));
            }
            catch (Exception ex)
            {
                _toastService.Long(LanguageResource.BackupCreateFailed);
            }
        }

        public void CheckForNewerOnlineBackup()
        {
            // Runs the check in the background with forceOnlineCheck false, so the "no backup" and
            // "up to date" toasts stay silent and a declined online backup is not offered again.
            Task.Run(async () => await CheckForNewerOnlineBackupAsync());
        }

        /// <summary>
        /// Four outcomes. With neither backup present it does nothing. With only a local backup it
        /// uploads that backup. With only an online backup it prompts for a download. With both, it
        /// compares their creation times to the second. forceOnlineCheck adds status toasts and
        /// bypasses the remembered decline.
        /// </summary>
        public async Task CheckForNewerOnlineBackupAsync(bool forceOnlineCheck = false)
        {
            var latestOnlineBackupResponse = await _webApiService.SendPostAsync("RemotesAppBackup",
            new GetLatestRemotesBackupMetaDataRequestApiModel
            {
                UserNumber = (await _userRegistrationService.GetUserAsync()).Number
            }, "GetLatestRemotesAppBackupMetaData");

            // A failed metadata request ends the check quietly, even when it was forced.
            if (!latestOnlineBackupResponse.IsSuccessStatusCode)
            {
                return;
            }

            var latestOnlineBackup = JsonConvert.DeserializeObject<RemotesBackupMetaDataResponseApiModel>(await latestOnlineBackupResponse.Content.ReadAsStringAsync());

            var offlineBackup = await _database.GetBackupAsync();

            if (latestOnlineBackup == null && offlineBackup == null)
            {
                if (forceOnlineCheck)
                {
                    _toastService.Long(LanguageResource.NoBackupFound);
                }
                return;
            }
            else if (latestOnlineBackup == null && offlineBackup != null)
            {
                //upload off.
                await UploadBackup(offlineBackup);
                if (forceOnlineCheck)
                {
                    _toastService.Long(LanguageResource.BackupUpToDate);
                }
                return;
            }
            else if (latestOnlineBackup != null && offlineBackup == null)
            {
                //download on
                await PromptUserForBackupDownload(latestOnlineBackup.Guid, forceOnlineCheck);
                return;
            }
            else
            {
                // Both times are rebuilt from year down to second, so fractions of a second are
                // dropped; for example, 10:15:30.900 online and 10:15:30.100 offline compare as
                // equal and count as up to date.
                DateTime latestOnlineRunDateTime = new DateTime(latestOnlineBackup.CreatedDate.Year, latestOnlineBackup.CreatedDate.Month, latestOnlineBackup.CreatedDate.Day,
                    latestOnlineBackup.CreatedDate.Hour, latestOnlineBackup.CreatedDate.Minute, latestOnlineBackup.CreatedDate.Second);

                DateTime latestOfflineRunDateTime = new DateTime(offlineBackup.CreatedDate.Year, offlineBackup.CreatedDate.Month, offlineBackup.CreatedDate.Day,
                    offlineBackup.CreatedDate.Hour, offlineBackup.CreatedDate.Minute, offlineBackup.CreatedDate.Second);

                int result = DateTime.Compare(latestOnlineRunDateTime, latestOfflineRunDateTime);

                //DateTime1 = DateTime2 == 0
                if (result == 0)
                {
                    // already up to date, does noting
                    if (forceOnlineCheck)
                    {
                        _toastService.Long(LanguageResource.BackupUpToDate);
                    }
                    return;
                }
                //DateTime1 > DateTime2 > 0
                else if (result > 0)
                {
                    //download on
                    await PromptUserForBackupDownload(latestOnlineBackup.Guid, forceOnlineCheck);
                    return;
                }
                else
                {
                    //DateTime1 < DateTime2 < 0
                    //upload off
                    if (forceOnlineCheck)
                    {
                        _toastService.Long(LanguageResource.BackupUpToDate);
                    }
                    await UploadBackup(offlineBackup);
                    return;
                }
            }
        }

        /// <summary>
        /// Runs the whole dialog on the main thread because it displays alerts.
        /// </summary>
        private async Task PromptUserForBackupDownload(string guid, bool forceOnlineCheck = false)
        {
            await _taskManager.InvokeOnMainThreadAsync(async () =>
            {
                // A non-forced check skips any online backup whose guid the user already declined;
                // a forced check always asks.
                if (forceOnlineCheck || Preferences.Get("OnlineBackupDeclinedGuid", "") != guid)
                {
                    if (await _alertService.DisplayAlert(LanguageResource.BackupDownloadPopupTitle,
                    LanguageResource.BackupDownloadPopupBody,
                    LanguageResource.Yes,
                    LanguageResource.No))
                    {
                        await DownloadBackup();
                        // A forced download ends after the toast, so neither the sync event nor
                        // the apply prompt follows.
                        if (forceOnlineCheck)
                        {
                            _toastService.Long(LanguageResource.BackupDownloaded);
                            return;
                        }
                        _eventAggregator.GetEvent<BackupOnlineSyncCompleteEvent>().Publish();

                        // Downloading only stores the backup locally; this second prompt just
                        // offers to navigate to the backup management page, where restoring can
                        // happen.
                        if (await _alertService.DisplayAlert(LanguageResource.ApplyDownloadedBackupPopupTitle,
                        LanguageResource.ApplyDownloadedBackupPopupBody,
                        LanguageResource.Yes,
                        LanguageResource.No))
                        {
                            _taskManager.InvokeOnMainThread(() =>
                            {
                                _navigationService.NavigateAsync(nameof(Views.AppSettings.BackupManagementPage));
                            });
                        }
                    }
                    else
                    {
                        // Remembering the declined guid stops background checks from asking again
                        // until the server reports a different backup.
                        Preferences.Set("OnlineBackupDeclinedGuid", guid);
                    }
                }
            });
        }

        /// <summary>
        /// The given model is only the request source; the sync result is written onto whatever
        /// backup the database currently returns, and nothing is written when the database holds no
        /// backup.
        /// </summary>
        public async Task UploadBackup(BackupModel backupModel)
        {
            var uploadApiModel = backupModel.Adapt<AddOrUpdateRemotesBackupRequestApiModel>();

            var uploadOnlineBackup = await _webApiService.SendPostAsync("RemotesAppBackup",
            uploadApiModel, "AddOrUpdateRemotesAppBackup");

            // On a failed upload the local backup stays unsynced and no event is published.
            if (!uploadOnlineBackup.IsSuccessStatusCode)
            {
                return;
            }

            var data = JsonConvert.DeserializeObject<RemotesBackupMetaDataResponseApiModel>(await uploadOnlineBackup.Content.ReadAsStringAsync());
            var backup = await _database.GetBackupAsync();
            if(backup == null)
            {
                return;
            }
            backup.IsSynced = data.IsSynced;
            backup.LastSyncDate = data.LastSyncDate;
            await _database.AddUpdateBackupAsync(backup);
            // Tells listeners that the sync state changed after the database update has been
            // saved.
            _eventAggregator.GetEvent<BackupOnlineSyncCompleteEvent>().Publish();
        }

        /// <summary>
        /// Fetches the latest full online backup for the current user number and stores it through
        /// AddUpdateBackupAsync, which makes it the backup that GetBackupAsync and RestoreBackup
        /// read later.
        /// </summary>
        public async Task DownloadBackup()
        {
            var onlineBackup = await _webApiService.SendPostAsync("RemotesAppBackup",
            new GetLatestRemotesBackupRequestApiModel
            {
                UserNumber = (await _userRegistrationService.GetUserAsync()).Number
            }, "GetLatestRemotesAppBackup");

            if (!onlineBackup.IsSuccessStatusCode)
            {
                return;
            }

            // The server response is mapped to BackupModel, so its Version and serialized payload
            // decide how RestoreBackup reads it.
            var backupModel = JsonConvert.DeserializeObject<GetRemotesBackupResponseApiModel>
                (await onlineBackup.Content.ReadAsStringAsync()).Adapt<BackupModel>();

            await _database.AddUpdateBackupAsync(backupModel);
        }

        /// <summary>
        /// Restores from the stored backup, not from the server, and returns without feedback when
        /// no backup is stored.
        /// </summary>
        public async Task RestoreBackup()
        {
            var backup = await _database.GetBackupAsync();
            if (backup == null)
            {
                return;
            }
            var serializedBackup = backup.SerializedVersionedBackup;

            // Defaults are created here because settings is still read after the switch for the
            // language check.
            List<OperatorModelDbV2> operators = new List<OperatorModelDbV2>();
            SettingsModelDbV2 settings = new SettingsModelDbV2();
            List<NotificationModelDbV2> notifications = new List<NotificationModelDbV2>();
            List<ActivationModelDbV2> actions = new List<ActivationModelDbV2>();
            List<GeoFenceModelDbV2> geoFences = new List<GeoFenceModelDbV2>();

            switch (backup.Version)
            {
                // A version 1 payload has no geofences, so RestoreBackupV1Async receives none.
                case 1:

                    var v1Backup = JsonConvert.DeserializeObject<BackupPayloadV1>(serializedBackup);
                    operators = v1Backup.Devices.Adapt<List<OperatorModelDbV2>>();
                    // Each mapped list goes through the remap service before it is written, in
                    // both versions.
                    operators = _dataRemapService.RemapDevices(operators);
                    settings = v1Backup.Settings.Adapt<SettingsModelDbV2>();
                    notifications = v1Backup.Notifications.Adapt<List<NotificationModelDbV2>>();
                    notifications = _dataRemapService.RemapNotifications(notifications);
                    actions = v1Backup.Actions.Adapt<List<ActivationModelDbV2>>();
                    actions = _dataRemapService.RemapActionStatusItems(actions);
                    var dbSettings = await _database.GetSettingsAsync();
                    // Fills settings that are missing from the backup with the current values, so
                    // the restore does not overwrite them with null.
                    PopulateNullSettings(settings, dbSettings);
                    await _database.RestoreBackupV1Async(operators, actions, notifications, settings);
                    break;
                case 2:

                    var v2Backup = JsonConvert.DeserializeObject<BackupPayloadV2>(serializedBackup);
                    operators = v2Backup.Devices.Adapt<List<OperatorModelDbV2>>();
                    operators = _dataRemapService.RemapDevices(operators);
                    settings = v2Backup.Settings.Adapt<SettingsModelDbV2>();
                    notifications = v2Backup.Notifications.Adapt<List<NotificationModelDbV2>>();
                    notifications = _dataRemapService.RemapNotifications(notifications);
                    actions = v2Backup.Actions.Adapt<List<ActivationModelDbV2>>();
                    actions = _dataRemapService.RemapActionStatusItems(actions);
                    geoFences = v2Backup.GeoFences.Adapt<List<GeoFenceModelDbV2>>();
                    geoFences = _dataRemapService.RemapGeoActions(geoFences);
                    // This assigns the dbSettings declared in case 1, because all switch sections
                    // share one scope.
                    dbSettings = await _database.GetSettingsAsync();
                    PopulateNullSettings(settings, dbSettings);
                    // Geofences go through the geo action service for permission checks and
                    // reactivation before they are stored, and the list it returns is what gets
                    // saved.
                    geoFences = await _geoFenceService.CheckPermissionsAndReactivateGeoFences(geoFences);
                    await _database.RestoreBackupV2Async(operators, actions, notifications, settings, geoFences);
                    break;
                default:
                    // An unknown version returns before anything is written, and no restore toast
                    // or event follows.
                    await _alertService.DisplayAlert(LanguageResource.UnsupportedBackPopupTitle,
                        LanguageResource.UnsupportedBackPopupBody, LanguageResource.Ok);
                    return;
            }

            _toastService.Long(LanguageResource.BackupRestored);
            _eventAggregator.GetEvent<DevicesUpdatedEvent>().Publish();
            
            // The preference is stored as an int with a default of 0; for example, a stored 0 with
            // a restored language of 2 makes the flag true, ApplyLanguage then writes 2, and the
            // event asks for the language loading page.
            var selectedLanguage = (LanguageTranslationEnum)Preferences.Get("SelectedLanguage", 0);
            var navigateToLanguageLoadingPage = selectedLanguage != settings.SelectedLanguage;

            //notify languages have changed if necessary and then navigate
            if (navigateToLanguageLoadingPage)
            {
                ApplyLanguage(settings.SelectedLanguage);
            }
            // The event is published even when the language did not change, with the flag telling
            // listeners whether to navigate.
            _eventAggregator.GetEvent<LanguageSettingsSetEvent>().Publish(new LanguageSettingsSet
            {
                NavigateToLanguageLoadingPage = navigateToLanguageLoadingPage
            });
        }

        /// <summary>
        /// Sets the static resource language, derives the IETF tag from the enum's attribute and
        /// stores both the tag and the enum value in preferences before SetConfiguredLanguage runs;
        /// the stored int is what RestoreBackup compares against later.
        /// </summary>
        private void ApplyLanguage(LanguageTranslationEnum selectedLanguage)
        {
            ResourceManagerExtension.SelectedLanguage = selectedLanguage;
            var cultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(AttributeGetter.GetLanguageTagAttribute(selectedLanguage));
            Preferences.Set("SelectedLanguageTag", cultureInfo.IetfLanguageTag);
            Preferences.Set("SelectedLanguage", (int)selectedLanguage);
            LanguageHelpers.SetConfiguredLanguage();
        }

        /// <summary>
        /// Uses reflection on the runtime types. Each property of the backup settings that reads as
        /// null is filled from the property of the same name on the current settings. Value-type
        /// properties box to non-null, so they are never replaced, and names with no counterpart
        /// are skipped.
        /// </summary>
        private void PopulateNullSettings(object backupSettings, object currentSettings)
        {
            try
            {
                // The list is collected before any values are assigned, so the assignments in the
                // loop cannot change which properties get filled.
                var nullProperties = backupSettings.GetType().GetProperties().Where(prop => prop.GetValue(backupSettings, null) == null).ToList();

                foreach (var nullProperty in nullProperties)
                {
                    var dbProperty = currentSettings.GetType().GetProperties().FirstOrDefault(x => x.Name == nullProperty.Name);
                    if (dbProperty != null)
                    {
                        nullProperty.SetValue(backupSettings, dbProperty.GetValue(currentSettings));
                    }
                }
            }
            catch (Exception e)
            {
                // Any reflection error is logged and swallowed, leaving the properties set so far
                // filled and the rest unchanged, and the restore continues.
                _loggerService.LogException("PopulateNullValues", e);
            }
        }
    }
}
