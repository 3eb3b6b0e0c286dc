/*
 * Moves data out of the first-generation SQLite file into the current store once, and rewrites old
 * image file names and text-resource keys along the way. CheckIfDataRemapIsRequired uses a
 * preference flag and the presence of the old file to decide whether RemapDatabaseV1ToV2 should
 * run. That method reads each old table and converts the rows to V2 model types with Mapster. It
 * passes them through the Remap helpers, hands everything to the database service in one restore
 * call, deletes the old file, moves three legacy secure-storage entries, clears the flag and
 * publishes a registration event. The Remap helpers change objects in place, and on any exception
 * they log and return their input.
 */
using Mapster;
using Microsoft.Maui.Graphics.Platform;
using LorviVio.Database;
using LorviVio.Database.Models.V1;
using LorviVio.Database.Models.V2;
using LorviVio.Events;
using LorviVio.Interfaces;
using LorviVio.Models;
using Prism.Events;
using System.Linq;
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using SQLite;
using System.IO;
using System.Resources;
using Microsoft.Maui.Storage;
using System.Reflection;

namespace LorviVio.Services
{
    /// <summary>
    /// All state is the five services set in the constructor. The only state shared between calls
    /// lives outside the object, in the DataRemapRequired preference and in the old database file
    /// on disk.
    /// </summary>
    class DataRemapService: IDataRemapService
    {
        /// <summary>
        /// Receives every converted table in a single RestoreRemappedDataV1ToV2Async call; this
        /// class never writes the V2 store itself.
        /// </summary>
        private readonly IDatabaseService _databaseService;
        /// <summary>
        /// Every method reports caught exceptions here, tagged with the class name and a method
        /// name.
        /// </summary>
        private readonly ILoggerService _loggerService;
        /// <summary>
        /// Decides which migrated geofences survive, through its permission check and
        /// re-activation.
        /// </summary>
        private readonly IGeoActionService _geoActionService;
        /// <summary>
        /// Target of the secure-storage moves; the source is MigrationHelpers.LegacySecureStorage,
        /// which is reached statically rather than injected.
        /// </summary>
        private readonly ISecureStorage _secureStorageService;
        /// <summary>
        /// Used once, at the end of a remap that got that far, to publish UserRegisteredEvent.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;


		/// <summary>
		/// Stores the dependencies as given, with no null checks, so a null service only fails when
		/// the first method that uses it runs.
		/// </summary>
		public DataRemapService(
            IDatabaseService databaseService,
			ILoggerService loggerService, 
            IGeoActionService geoActionService,
            ISecureStorage secureStorageService,
			IEventAggregator eventAggregator)
		{
            _databaseService = databaseService;
            _loggerService = loggerService;
            _geoActionService = geoActionService;
            _secureStorageService = secureStorageService;
			_eventAggregator = eventAggregator;
		}


        /// <summary>
        /// Returns true when the old database file exists and the flag has not been cleared, and
        /// writes that answer back to the DataRemapRequired preference. Once the flag is false,
        /// every later call returns false at once without touching the disk.
        /// </summary>
        public bool CheckIfDataRemapIsRequired()
        {
            try
            {
                // Check the "DataRemapRequired" preference value, 
                // skip all database operations if not required
                var dataRemapRequired = Preferences.Get("DataRemapRequired", true);
                // Preferences.Get returns the default true when nothing is stored, so on a first
                // launch the file check below always runs.
                if (!dataRemapRequired)
                {
                    // Data remap is not required, no checks needed
                    return false;
                }

                // Relative path under LocalApplicationData; RemapDatabaseV1ToV2 builds the same
                // path separately, so both must be changed together.
                var databaseV1 = ".local/share/BleRemote.db3";
                // Path.Combine appends the relative part to the platform folder, e.g.
                // <base>/.local/share/BleRemote.db3.
                var databaseV1Exists = File.Exists(Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData), databaseV1));

                if (!databaseV1Exists)
                {
                    // No old file means nothing to migrate, so the flag is cleared and the check
                    // is skipped from then on; an old file that appears later would not be
                    // noticed.
                    Preferences.Set("DataRemapRequired", false);
                    return false;
                }
                else
                {
                    // Keeps the flag true so the check repeats on the next launch until
                    // RemapDatabaseV1ToV2 completes and clears it.
                    Preferences.Set("DataRemapRequired", true);
                    return true;
                }
            }
            catch (Exception ex)
            {
				// Unlike RemapDatabaseV1ToV2, this method rethrows after logging, so callers see
				// failures from the preference store or the file check.
				_loggerService.LogException(nameof(DataRemapService) + ".IsRemapRequired", ex);
				throw;
            }
        }


        /// <summary>
        /// Runs the whole migration and never lets an exception escape, so the returned task
        /// completes normally whether or not it succeeded. The DataRemapRequired flag, cleared only
        /// near the end, is the only outward sign that every step ran.
        /// </summary>
        public async Task RemapDatabaseV1ToV2()
        {
            // The outer try covers every step, including the secure-storage moves and the event
            // publish.
            try
            {
                // ReadWrite without the Create flag makes SQLite refuse to open a missing file
                // rather than create an empty one, so running this when no old file exists ends in
                // the outer catch.
                var sQLiteOpenFlags =
                    SQLiteOpenFlags.ReadWrite |
                    SQLiteOpenFlags.SharedCache;

                var databaseV1Path = ".local/share/BleRemote.db3";
                // storeDateTimeAsTicks: true makes sqlite-net read DateTime columns as tick
                // counts; it has to agree with how the old file stored them, or dates come out
                // wrong.
                var databaseV1 = new SQLiteAsyncConnection(Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData), databaseV1Path),
                    sQLiteOpenFlags,
                    storeDateTimeAsTicks: true);

                // == DEVICES ==
                var operatorsb = await databaseV1.Table<OperatorModelDb>().ToListAsync();
                // Mapster builds a new V2 object for each V1 row by copying properties with
                // matching names; the V1 rows are not used after this.
                var operatorsV1 = TypeAdapter.Adapt<List<OperatorModelDbV2>>(operatorsb);
                // Rewrites each device ImageUri to the current file name, for example VSeries.png
                // becomes device_vx.png; names not in the table pass through unchanged.
                var operatorsV2 = RemapDevices(operatorsV1);

                // == ACTIVATIONS ==
                var actionsb = await databaseV1.Table<ActivationModelDb>().ToListAsync();
                // Activations get the same adapt-then-remap treatment on IconUri, for example
                // GreenArm.png becomes green_arm.png.
                var actionsV1 = RemapActionStatusItems(TypeAdapter.Adapt<List<ActivationModelDbV2>>(actionsb));

                // == BACKUP ==
                var backupV1 = await databaseV1.Table<BackupModelDb>().FirstOrDefaultAsync();
                // Only the first backup row is read; an empty table gives null, which is passed to
                // the restore as it is.
                var backupV2 = backupV1 != null ? TypeAdapter.Adapt<BackupModelDbV2>(backupV1) : null;

                // == GEO ACTIVATIONS ==
                var geoFencesV2 = new List<GeoFenceModelDbV2>();
                // Both geo lists start empty so that if reading fails below, the restore still
                // runs, with no geofences and no triggers.
                var geoFenceTriggersV2 = new List<GeoFenceTriggerModelDbV2>();
                // This inner try keeps a failure in the geo tables from stopping the rest of the
                // migration. If the trigger read fails after the geofence read succeeded, the
                // geofences are kept and the trigger list stays empty.
                try
                {
                    var geoFencesV1 = await databaseV1.Table<GeoFenceModelDb>().ToListAsync();
                    geoFencesV2 = TypeAdapter.Adapt<List<GeoFenceModelDbV2>>(geoFencesV1);

                    var geoFenceTriggersV1 = await databaseV1.Table<GeoFenceTriggerModelDb>().ToListAsync();
                    geoFenceTriggersV2 = TypeAdapter.Adapt<List<GeoFenceTriggerModelDbV2>>(geoFenceTriggersV1);
                } 
                catch (Exception ex)
                {
                    _loggerService.LogException("Unable to remap Geo-actions", ex);
                }

                // Check if there are any Geo-actions to re-activate
                if (geoFencesV2.Any())
                {
                    // Trigger icons are remapped only when at least one geofence exists; with no
                    // geofences, triggers go to the restore still carrying their old icon names.
                    geoFenceTriggersV2 = RemapGeoActionTriggers(geoFenceTriggersV2);
                    // The service returns the geofences it managed to re-activate after its
                    // permission check, so the list may come back shorter or empty.
                    geoFencesV2 = await _geoActionService.CheckPermissionsAndReactivateGeoFences(geoFencesV2);

                    // Only an entirely empty result drops the triggers; a partial result keeps
                    // every trigger, including those linked to geofences that were dropped.
                    if (!geoFencesV2.Any())
                    {
                        // If geo-action re-activation failed, remove trigger actions association
                        geoFenceTriggersV2 = new List<GeoFenceTriggerModelDbV2>();
                    }
                }

                // == NOTIFICATIONS ==
                var notificationsV1 = await databaseV1.Table<NotificationModelDb>().ToListAsync();
                // Notifications are adapted and then rewritten in three fields: image name, title
                // key and description key.
                var notificationsV2 = TypeAdapter.Adapt<List<NotificationModelDbV2>>(notificationsV1);
                // For example, a Title of GeneralOpen becomes Open, and a NotificationImage of
                // BaseGUltra.png becomes device_gultra.png.
                notificationsV2 = RemapNotifications(notificationsV2);

                // == USERS ==
                var registeredUserV1 = await databaseV1.Table<RegisteredUserModelDb>().FirstOrDefaultAsync();
                // Only the first row is read, so the registered-user table and the settings table
                // below are each treated as holding one row.
                var registeredUserV2 = TypeAdapter.Adapt<RegisteredUserModelDbV2>(registeredUserV1);

                // == SETTINGS ==
                var settingsV1 = await databaseV1.Table<SettingsModelDb>().FirstOrDefaultAsync();
                // Settings are adapted with no further remapping.
                var settingsV2 = TypeAdapter.Adapt<SettingsModelDbV2>(settingsV1);

                // All converted data goes to the database service in one call. If this throws,
                // control jumps to the outer catch: the old file is kept, the flag stays true, and
                // the next CheckIfDataRemapIsRequired returns true again.
                await _databaseService.RestoreRemappedDataV1ToV2Async(
                    operatorsV2,
                    actionsV1,
                    notificationsV2,
                    settingsV2,
                    geoFencesV2,
                    geoFenceTriggersV2,
                    registeredUserV2,
                    backupV2);

                // Closes this connection before the file is deleted, so it no longer holds the
                // file open.
                await databaseV1.CloseAsync();
                
                // Delete V1 database after operation if restore was success
                File.Delete(Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData), databaseV1Path));


                // Migration [SecureStorage]
                var OTPToken = await MigrationHelpers.LegacySecureStorage.GetAsync("OTP");

                // These moves run after the file delete. If one throws, the flag stays true but
                // the next check finds no file and clears it, so the moves are not attempted
                // again.
                if (!String.IsNullOrEmpty(OTPToken))
                {
                    // Each legacy entry follows the same pattern: read it, remove it from the
                    // legacy store if it has a value, then write the value under its new key; null
                    // or empty values are neither removed nor copied.
                    MigrationHelpers.LegacySecureStorage.Remove("OTP");
                }

                if (!String.IsNullOrEmpty(OTPToken))
                {
                    // The legacy OTP value is stored under the new key AccessToken.
                    await _secureStorageService.SetAsync("AccessToken", OTPToken);
                }


                // Migration [SecureStorage]
                var tempSmsId = await MigrationHelpers.LegacySecureStorage.GetAsync("TempSmsID");

                if (!String.IsNullOrEmpty(tempSmsId))
                {
                    MigrationHelpers.LegacySecureStorage.Remove("TempSmsID");
                }

                if (!String.IsNullOrEmpty(tempSmsId))
                {
                    // The legacy TempSmsID value moves to the key OtpToken, so OtpToken now holds
                    // what was TempSmsID, not what was OTP.
                    await _secureStorageService.SetAsync("OtpToken", tempSmsId);
                }


                // Migration [SecureStorage]
                var authConfigDataJson = await MigrationHelpers.LegacySecureStorage.GetAsync("UserAuthenticationConfig");

                if (!String.IsNullOrEmpty(authConfigDataJson))
                {
                    MigrationHelpers.LegacySecureStorage.Remove("UserAuthenticationConfig");
                }

                if (!String.IsNullOrEmpty(authConfigDataJson))
                {
                    // The authentication configuration keeps its key name and only changes store;
                    // the JSON is copied as a raw string without being parsed.
                    await _secureStorageService.SetAsync("UserAuthenticationConfig", authConfigDataJson);
                }


                // Clear the "DataRemapRequired" preference once the remap is done
                Preferences.Set("DataRemapRequired", false);

				// If activations are remapped a registration must be done at least once
				// to connect the operators with activations, devices cannot be used without this
				_eventAggregator.GetEvent<UserRegisteredEvent>().Publish();
			}
            catch (Exception ex)
            {
				// Swallowing the exception means the awaiting caller continues as if the migration
				// had finished; which steps actually ran depends on where the throw happened.
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapDatabaseV1ToV2), ex);
            }
        }


        // Data remapping methods

        public List<ActivationModelDbV2> RemapActionStatusItems(
            List<ActivationModelDbV2> actions)
        {
            // Changes each activation's IconUri in place and returns a new list holding the same
            // objects. A null list makes Select throw, which is logged, and null is returned.
            try
            {
                return actions
                    .Select(action =>
                    {
                        // Unknown or null icon names come back unchanged from the lookup.
                        action.IconUri = RemapActionStatusImageUri(action.IconUri);
                        return action;
                    }).ToList();
            }
            catch (Exception ex)
            {
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapActionStatusItems), ex);
				// Because changes are made in place, the returned input already carries any icons
				// rewritten before the exception.
				return actions;
            }
        }
        public List<OperatorModelDbV2> RemapDevices(
            List<OperatorModelDbV2> devices)
        {
            // Same shape as RemapActionStatusItems, but it rewrites device ImageUri through the
            // device image table.
            try
            {
                return devices
                    .Select(device =>
                    {
                        // For example, BaseSDO4WithCover.png becomes device_sdo4.png. A name
                        // already in the new form, such as device_sdo4.png, is not a key and stays
                        // as it is.
                        device.ImageUri = RemapDeviceImageUri(device.ImageUri);
                        return device;
                    }).ToList();
            }
            catch (Exception ex)
            {
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapDevices), ex);
				// On failure the original list is returned, so the caller gets a list back unless
				// the input itself was null.
				return devices;
            }
        }
        /// <summary>
        /// Single-object form of RemapDevices: it changes the passed object and returns the same
        /// reference. A null device throws inside the try, and null is returned after logging.
        /// </summary>
        public OperatorModelDbV2 RemapDevice(
            OperatorModelDbV2 device)
        {
            try
            {
                device.ImageUri = RemapDeviceImageUri(device.ImageUri);
                return device;
            }
            catch (Exception ex)
            {
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapDevice), ex);
				return device;
            }
        }
        /// <summary>
        /// Rewrites three fields of each notification in place. The image uses the device table,
        /// not the activation table, and title and description share the language-key table.
        /// </summary>
        public List<NotificationModelDbV2> RemapNotifications(
            List<NotificationModelDbV2> notifications)
        {
            try
            {
                return notifications
                    .Select(notification =>
                    {
                        // Only device image names are recognised here, so an activation-style name
                        // such as GreenArm.png stays unchanged.
                        notification.NotificationImage = RemapDeviceImageUri(notification.NotificationImage);
                        notification.Title = RemapNotificationLanguageResources(notification.Title);
                        // Description goes through the same key table as Title, for example
                        // MainsRestoredNotification becomes MainsRestoredDescription.
                        notification.Description = RemapNotificationLanguageResources(notification.Description);
                        return notification;
                    }).ToList();
            }
            catch (Exception ex)
            {
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapNotifications), ex);
				return notifications;
            }
        }
        /// <summary>
        /// Walks each geofence's own GeoFenceTriggers collection and remaps the trigger icons.
        /// RemapDatabaseV1ToV2 works on the flat trigger list through RemapGeoActionTriggers
        /// instead.
        /// </summary>
        public List<GeoFenceModelDbV2> RemapGeoActions(
            List<GeoFenceModelDbV2> geoActions)
        {
            try
            {
                return geoActions
                    .Select(geoAction =>
                    {
                        // A geofence whose GeoFenceTriggers is null makes Select throw; the catch
                        // then returns the input list with earlier geofences already changed.
                        geoAction.GeoFenceTriggers = geoAction.GeoFenceTriggers
                            .Select(geoFenceTrigger =>
                            {
                                geoFenceTrigger.IconUri = RemapActionStatusImageUri(geoFenceTrigger.IconUri);
                                return geoFenceTrigger;
                            }).ToList();
                        return geoAction;
                    }).ToList();
            }
            catch (Exception ex)
            {
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapGeoActions), ex);
				return geoActions;
            }
        }
        /// <summary>
        /// Flat-list form of the trigger remap, called by RemapDatabaseV1ToV2; each trigger's
        /// IconUri goes through the activation icon table.
        /// </summary>
        public List<GeoFenceTriggerModelDbV2> RemapGeoActionTriggers(
            List<GeoFenceTriggerModelDbV2> geoActionTriggers)
        {
            try
            {
                return geoActionTriggers
                    .Select(geoFenceTrigger =>
                    {
                        // For example, BlueTrigger.png becomes blue_trg.png, and a name that is
                        // not a key, such as a custom file name, is left as it is.
                        geoFenceTrigger.IconUri = RemapActionStatusImageUri(geoFenceTrigger.IconUri);
                        return geoFenceTrigger;
                    }).ToList();
            }
            catch (Exception ex)
            {
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapGeoActions), ex);
				return geoActionTriggers;
            }
        }


        // Staticly defined lists due to these lists will
        // never change unless there are some major upgrades
		private string RemapDeviceImageUri(string currentImageUri)
        {
            // Builds the lookup table anew on every call, then returns the mapped name, or the
            // input when it is null or not a key.
            try
            {
                // Keys are V1 device image file names and values are their current names; the
                // Dictionary uses the default case-sensitive comparer, so vseries.png would not
                // match.
                var imageListDevices = new Dictionary<string, string>
                {
                    { 
                        "VSeries.png",
                        "device_vx.png"
                    },
                    {
                        "BaseSDO4WithCover.png",
                        "device_sdo4.png"
                    },
                    {
                        "BaseD5WithCover.png",
                        "device_dx.png"
                    },
                    {
                        "BaseGUltra.png",
                        "device_gultra.png"
                    },
                    {
                        "BaseGSpeakUltra.png",
                        "device_gspeak.png"
                    }
                };

                // The null check comes first because ContainsKey throws on a null key; without it,
                // a null ImageUri would go through the catch instead of passing straight through.
                var remappedImageUri = currentImageUri != null && imageListDevices.ContainsKey(currentImageUri) ?
                    imageListDevices[currentImageUri] :
                    currentImageUri;

                return remappedImageUri;
            }
            catch (Exception ex)
            {
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapDeviceImageUri), ex);
				// Returning the input on any failure means a device never loses its image name
				// because of this method.
				return currentImageUri;
            }
        }
        private string RemapActionStatusImageUri(string currentImageUri)
        {
            // Same lookup pattern as RemapDeviceImageUri, with a much larger table covering
            // activation, trigger and device-status icons. Several V1 names differ only in case,
            // such as Gate.png and gate.png; both are listed because keys are compared
            // case-sensitively, and both lead to gsm_gate.png.
            try
            {
                // Instead of transferring the file names from V1 to V2, translate to File names to the proper names.
                var imageListActivations = new Dictionary<string, string>
                {
                    {
                        "GreenArm.png",
                        "green_arm.png"
                    },
                    {
                        "GreenCancelAutoclose.png",
                        "green_cancel_auto_close.png"
                    },
                    {
                        "GreenCancelAutoclosePirac.png",
                        "green_cancel_auto_close_pirac.png"
                    },
                    {
                        "GreenCancelPirac.png",
                        "green_cancel_pirac.png"
                    },
                    {
                        "GreenClear.png",
                        "green_clear.png"
                    },
                    {
                        "GreenCustomAction1.png",
                        "green_custom1.png"
                    },
                    {
                        "GreenCustomAction2.png",
                        "green_custom2.png"
                    },
                    {
                        "GreenCustomAction3.png",
                        "green_custom3.png"
                    },
                    {
                        "GreenDisarm.png",
                        "green_disarm.png"
                    },
                    {
                        "GreenHolidayLock.png",
                        "green_holiday_lock.png"
                    },
                    {
                        "GreenIRBC.png",
                        "green_irbc.png"
                    },
                    {
                        "GreenKeepOpen.png",
                        "green_keep_open.png"
                    },
                    {
                        "GreenLight.png",
                        "green_light.png"
                    },
                    {
                        "GreenLightSwitch.png",
                        "green_light_switch.png"
                    },
                    {
                        "GreenLightTimer.png",
                        "green_light_timer.png"
                    },
                    {
                        "GreenPed.png",
                        "green_ped.png"
                    },
                    {
                        "GreenTrigger.png",
                        "green_trg.png"
                    },
                    {
                        "aux_green.png",
                        "aux_green.png"
                    },
                    {
                        "BlueArm.png",
                        "blue_arm.png"
                    },
                    {
                        "BlueCancelAutoclose.png",
                        "blue_cancel_auto_close.png"
                    },
                    {
                        "BlueCancelAutoclosePirac.png",
                        "blue_cancel_auto_close_pirac.png"
                    },
                    {
                        "BlueCancelPirac.png",
                        "blue_cancel_pirac.png"
                    },
                    {
                        "BlueClear.png",
                        "blue_clear.png"
                    },
                    {
                        "BlueCustomAction1.png",
                        "blue_custom1.png"
                    },
                    {
                        "BlueCustomAction2.png",
                        "blue_custom2.png"
                    },
                    {
                        "BlueCustomAction3.png",
                         "blue_custom3.png"
                    },
                    {
                        "BlueDisarm.png",
                        "blue_disarm.png"
                    },
                    {
                        "BlueHolidayLock.png",
                        "blue_holiday_lock.png"
                    },
                    {
                        "BlueIRBC.png",
                        "blue_irbc.png"
                    },
                    {
                        "BlueKeepOpen.png",
                        "blue_keep_open.png"
                    },
                    {
                        "BlueLight.png",
                        "blue_light.png"
                    },
                    {
                        "BlueLightSwitch.png",
                        "blue_light_switch.png"
                    },
                    {
                        "BlueLightTimer.png",
                        "blue_light_timer.png"
                    },
                    {
                        "BluePed.png",
                        "blue_ped.png"
                    },
                    {
                        "BlueTrigger.png",
                        "blue_trg.png"
                    },
                    {
                        "aux_blue.png",
                        "aux_blue.png"
                    },
                    {
                        "OrangeArm.png",
                        "orange_arm.png"
                    },
                    {
                        "OrangeCancelAutoclose.png",
                        "orange_cancel_auto_close.png"
                    },
                    {
                        "OrangeCancelAutoclosePirac.png",
                        "orange_cancel_auto_close_pirac.png"
                    },
                    {
                        "OrangeCancelPirac.png",
                        "orange_cancel_pirac.png"
                    },
                    {
                        "OrangeClear.png",
                        "orange_clear.png"
                    },
                    {
                        "OrangeCustomAction1.png",
                        "orange_custom1.png"
                    },
                    {
                        "OrangeCustomAction2.png",
                        "orange_custom2.png"
                    },
                    {
                        "OrangeCustomAction3.png",
                        "orange_custom3.png"
                    },
                    {
                        "OrangeDisarm.png",
                        "orange_disarm.png"
                    },
                    {
                        "OrangeHolidayLock.png",
                        "orange_holiday_lock.png"
                    },
                    {
                        "OrangeIRBC.png",
                        "orange_irbc.png"
                    },
                    {
                        "OrangeKeepOpen.png",
                        "orange_keep_open.png"
                    },
                    {
                        "OrangeLight.png",
                        "orange_light.png"
                    },
                    {
                        "OrangeLightSwitch.png",
                        "orange_light_switch.png"
                    },
                    {
                        "OrangeLightTimer.png",
                        "orange_light_timer.png"
                    },
                    {
                        "OrangePed.png",
                        "orange_ped.png"
                    },
                    {
                        "OrangeTrigger.png",
                        "orange_trg.png"
                    },
                    {
                        "aux_orange.png",
                        "aux_orange.png"
                    },
                    {
                        "PinkArm.png",
                        "pink_arm.png"
                    },
                    {
                        "PinkCancelAutoclose.png",
                        "pink_cancel_auto_close.png"
                    },
                    {
                        "PinkCancelAutoclosePirac.png",
                        "pink_cancel_auto_close_pirac.png"
                    },
                    {
                        "PinkCancelPirac.png",
                        "pink_cancel_pirac.png"
                    },
                    {
                        "PinkClear.png",
                        "pink_clear.png"
                    },
                    {
                        "PinkCustomAction1.png",
                        "pink_custom1.png"
                    },
                    {
                        "PinkCustomAction2.png",
                        "pink_custom2.png"
                    },
                    {
                        "PinkCustomAction3.png",
                        "pink_custom3.png"
                    },
                    {
                        "PinkDisarm.png",
                        "pink_disarm.png"
                    },
                    {
                        "PinkHolidayLock.png",
                        "pink_holiday_lock.png"
                    },
                    {
                        "PinkIRBC.png",
                        "pink_irbc.png"
                    },
                    {
                        "PinkKeepOpen.png",
                        "pink_keep_open.png"
                    },
                    {
                        "PinkLight.png",
                        "pink_light.png"
                    },
                    {
                        "PinkLightSwitch.png",
                        "pink_light_switch.png"
                    },
                    {
                        "PinkLightTimer.png",
                        "pink_light_timer.png"
                    },
                    {
                        "PinkPed.png",
                        "pink_ped.png"
                    },
                    {
                        "PinkTrigger.png",
                        "pink_trg.png"
                    },
                    {
                        "aux_pink.png",
                        "aux_pink.png"
                    },
                    {
                        "PurpleArm.png",
                        "purple_arm.png"
                    },
                    {
                        "PurpleCancelAutoclose.png",
                        "purple_cancel_auto_close.png"
                    },
                    {
                        "PurpleCancelAutoclosePirac.png",
                        "purple_cancel_auto_close_pirac.png"
                    },
                    {
                        "PurpleCancelPirac.png",
                        "purple_cancel_pirac.png"
                    },
                    {
                        "PurpleClear.png",
                        "purple_clear.png"
                    },
                    {
                        "PurpleCustomAction1.png",
                        "purple_custom1.png"
                    },
                    {
                        "PurpleCustomAction2.png",
                        "purple_custom2.png"
                    },
                    {
                        "PurpleCustomAction3.png",
                        "purple_custom3.png"
                    },
                    {
                        "PurpleDisarm.png",
                        "purple_disarm.png"
                    },
                    {
                        "PurpleHolidayLock.png",
                        "purple_holiday_lock.png"
                    },
                    {
                        "PurpleIRBC.png",
                        "purple_irbc.png"
                    },
                    {
                        "PurpleKeepOpen.png",
                        "purple_keep_open.png"
                    },
                    {
                        "PurpleLight.png",
                        "purple_light.png"
                    },
                    {
                        "PurpleLightSwitch.png",
                        "purple_light_switch.png"
                    },
                    {
                        "PurpleLightTimer.png",
                        "purple_light_timer.png"
                    },
                    {
                        "PurplePed.png",
                        "purple_ped.png"
                    },
                    {
                        "PurpleTrigger.png",
                        "purple_trg.png"
                    },
                    {
                        "aux_purple.png",
                        "aux_purple.png"
                    },
                    {
                        "GeneralInput.png",
                        "gsm_action_input.png"
                    },
                    {
                        "action_input.png",
                        "gsm_action_input.png"
                    },
                    {
                        "GeneralOutput.png",
                        "gsm_action_output.png"
                    },
                    {
                        "output.png",
                        "gsm_action_output.png"
                    },
                    {
                        "action_output.png",
                        "gsm_action_output.png"
                    },
                    {
                        "Aircon.png",
                        "gsm_air_conditioner.png"
                    },
                    {
                        "air_conditioner.png",
                        "gsm_air_conditioner.png"
                    },
                    {
                        "AlarmHouse.png",
                        "gsm_alarm_house.png"
                    },
                    {
                        "alarm_house.png",
                        "gsm_alarm_house.png"
                    },
                    {
                        "Barrier.png",
                        "gsm_barrier.png"
                    },
                    {
                        "barrier.png",
                        "gsm_barrier.png"
                    },
                    {
                        "BellHouse.png",
                        "gsm_bell_house.png"
                    },
                    {
                        "bell_house.png",
                        "gsm_bell_house.png"
                    },
                    {
                        "Borehole.png",
                        "gsm_borehole.png"
                    },
                    {
                        "borehole.png",
                        "gsm_borehole.png"
                    },
                    {
                        "Door.png",
                        "gsm_door.png"
                    },
                    {
                        "door.png",
                        "gsm_door.png"
                    },
                    {
                        "ElectricFence.png",
                        "gsm_electric_fence.png"
                    },
                    {
                        "electric_fence.png",
                        "gsm_electric_fence.png"
                    },
                    {
                        "Fan.png",
                        "gsm_fan.png"
                    },
                    {
                        "fan.png",
                        "gsm_fan.png"
                    },
                    {
                        "GarageDoor.png",
                        "gsm_garage_door.png"
                    },
                    {
                        "garage_door.png",
                        "gsm_garage_door.png"
                    },
                    { 
                        "Gate.png",
                        "gsm_gate.png"
                    },
                    {
                        "gate.png",
                        "gsm_gate.png"
                    },
                    { 
                        "GateLock.png",
                        "gsm_gate_lock.png"
                    },
                    {
                        "gate_lock.png",
                        "gsm_gate_lock.png"
                    },
                    { 
                        "GatePed.png",
                        "gsm_gate_pedestrian.png"
                    },
                    {
                        "gate_pedestrian.png",
                        "gsm_gate_pedestrian.png"
                    },
                    { 
                        "GateTriggerCar.png",
                        "gsm_gate_trigger_car.png"
                    },
                    {
                        "gate_trigger_car.png",
                        "gsm_gate_trigger_car.png"
                    },
                    { 
                        "Geyser.png",
                        "gsm_geyser.png"
                    },
                    {
                        "geyser.png",
                        "gsm_geyser.png"
                    },
                    { 
                        "HighVoltage.png",
                        "gsm_high_voltage.png"
                    },
                    {
                        "high_voltage.png",
                        "gsm_high_voltage.png"
                    },
                    { 
                        "Intruder.png",
                        "gsm_intruder.png"
                    },
                    {
                        "intruder.png",
                        "gsm_intruder.png"
                    },
                    { 
                        "KeepOpen.png",
                        "gsm_keep_open.png"
                    },
                    {
                        "keep_open.png",
                        "gsm_keep_open.png"
                    },
                    { 
                        "Light.png",
                        "gsm_light.png"
                    },
                    {
                        "light.png",
                        "gsm_light.png"
                    },
                    { 
                        "Lock.png",
                        "gsm_lock.png"
                    },
                    {
                        "lock.png",
                        "gsm_lock.png"
                    },
                    { 
                        "Police.png",
                        "gsm_police.png"
                    },
                    {
                        "police.png",
                        "gsm_police.png"
                    },
                    { 
                        "Pool.png",
                        "gsm_pool.png"
                    },
                    {
                        "pool.png",
                        "gsm_pool.png"
                    },
                    { 
                        "Power.png",
                        "gsm_power.png"
                    },
                    {
                        "power.png",
                        "gsm_power.png"
                    },
                    { 
                        "Pump.png",
                        "gsm_pump.png"
                    },
                    {
                        "pump.png",
                        "gsm_pump.png"
                    },
                    {
                        "Pump2.png",
                        "gsm_pump.png"
                    },
                    { 
                        "Signal.png",
                        "gsm_signal.png"
                    },
                    {
                        "signal.png",
                        "gsm_signal.png"
                    },
                    { 
                        "Siren.png",
                        "gsm_siren.png"
                    },
                    {
                        "siren.png",
                        "gsm_siren.png"
                    },
                    { 
                        "Sprinkler.png",
                        "gsm_sprinkler.png"
                    },
                    {
                        "sprinkler.png",
                        "gsm_sprinkler.png"
                    },
                    { 
                        "Tank.png",
                        "gsm_tank.png"
                    },
                    {
                        "tank.png",
                        "gsm_tank.png"
                    },
                    { 
                        "Valve.png",
                        "gsm_valve.png"
                    },
                    {
                        "valve.png",
                        "gsm_valve.png"
                    },
                    {
                        "SwitchIcon.png",
                        "gsm_light_switch.png"
                    },
                    {
                        "switchicon.png",
                        "gsm_light_switch.png"
                    },
                    { 
                        "SDOOpen.png",
                        "sdo_status_open.png"
                    },
                    {
                        "SDOClosed.png",
                        "sdo_status_closed.png"
                    },
                    {
                        "SDOClosing.png",
                        "sdo_status_closing.png"
                    },
                    {
                        "SDOOpening.png",
                        "sdo_status_opening.png"
                    },
                    {
                        "SDOPartlyOpen.png",
                        "sdo_status_partly_open.png"
                    },
                    {
                        "SDOUnknown.png",
                        "sdo_status_unknown.png"
                    },
                    {
                        "VSeriesClosed.png",
                        "vx_status_closed.png"
                    },
                    {
                        "VSeriesClosing.png",
                        "vx_status_closing.png"
                    },
                    {
                        "VSeriesOpen.png",
                        "vx_status_open.png"
                    },
                    {
                        "VSeriesOpening.png",
                        "vx_status_opening.png"
                    },
                    {
                        "VSeriesPartlyClosed.png",
                        "vx_status_partly_closed.png"
                    },
                    {
                        "VSeriesPartlyOpen.png",
                        "vx_status_partly_open.png"
                    },
                    {
                        "VSeriesUnknown.png",
                        "vx_status_unknown.png"
                    },
                    {
                        "DSeriesClosed.png",
                        "dx_status_closed.png"
                    },
                    {
                        "DSeriesClosing.png",
                        "dx_status_closing.png"
                    },
                    {
                        "DSeriesOpen.png",
                        "dx_status_open.png"
                    },
                    {
                        "DSeriesOpening.png",
                        "dx_status_opening.png"
                    },
                    {
                        "DSeriesPartlyClosed.png",
                        "dx_status_partly_closed.png"
                    },
                    {
                        "DSeriesPartlyOpen.png",
                        "dx_status_partly_open.png"
                    },
                    {
                        "DSeriesUnknown.png",
                        "dx_status_unknown.png"
                    }
                };

                // Return current image uri if we can't find a match 
                var remappedImageUri = currentImageUri != null && imageListActivations.ContainsKey(currentImageUri) ?
                    imageListActivations[currentImageUri] :
                    currentImageUri;

                // Several keys can share one target: GeneralInput.png and action_input.png both
                // yield gsm_action_input.png, and Pump.png, pump.png and Pump2.png all yield
                // gsm_pump.png. Entries such as aux_green.png map to themselves.
                return remappedImageUri;
            }
            catch (Exception ex)
            {
				// A duplicate key in the initializer would throw ArgumentException here on every
				// call and every icon would pass through unchanged, so new entries must keep keys
				// distinct.
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapActionStatusImageUri), ex);
				return currentImageUri;
            }
        }
        /// <summary>
        /// Maps old text-resource keys stored in notification titles and descriptions to their
        /// current names; text that is not a known key, including free text, is returned unchanged.
        /// </summary>
        private string RemapNotificationLanguageResources(string currentLanguageResource)
        {
            try
            {
                // Most entries drop a General prefix, as in GeneralClosed to Closed, while
                // Notification-suffixed keys move to their Description counterparts.
                // GeneralPartlyOpen maps to PartlyOpened and GeneralTemp maps to Temperature.
                var languageResourceList = new Dictionary<string, string>
                {
                    { 
                        "GeneralMains",
                        "Mains"
                    },
                    { 
                        "MainsRestoredNotification",
                        "MainsRestoredDescription"
                    },
                    { 
                        "GeneralClosed",
                        "Closed"
                    },
                    { 
                        "GeneralClosing",
                        "Closing"
                    },
                    { 
                        "GeneralPartlyClosed",
                        "PartlyClosed"
                    },
                    { 
                        "GeneralUnknown",
                        "Unknown"
                    },
                    {
                        "DevActLimitsNo",
                        "LimitsNotSet"
                    },
                    { 
                        "DevActLost",
                        "Lost"
                    },
                    { 
                        "GeneralOpen",
                        "Open"
                    },
                    { 
                        "GeneralOpening",
                        "Opening"
                    },
                    { 
                        "GeneralPartlyOpen",
                        "PartlyOpened"
                    },
                    { 
                        "GeneralBattery",
                        "Battery"
                    },
                    { 
                        "GeneralGood",
                        "Good"
                    },
                    { 
                        "GeneralLow",
                        "Low"
                    },
                    { 
                        "GeneralPower",
                        "Power"
                    },
                    { 
                        "GeneralOn",
                        "On"
                    },
                    { 
                        "GeneralOff",
                        "Off"
                    },
                    { 
                        "GeneralCollision",
                        "Collision"
                    },
                    { 
                        "RunTimeExceededNotification",
                        "RunTimeExceededDescription"
                    },
                    { 
                        "CurrentSensorNotification",
                        "CurrentSensorDescription"
                    },
                    { 
                        "MaxCollisionsNotification",
                        "MaxCollisionsDescription"
                    },
                    { 
                        "DriveFaultNotification",
                        "DriveFaultDescription"
                    },
                    { 
                        "DOSSFaultNotification",
                        "DOSSFaultDescription"
                    },
                    {
                        "GeneralNotSet",
                        "NotSet"
                    },
                    {
                        "GeneralSet",
                        "Set"
                    },
                    {
                        "GeneralDisconnected",
                        "Disconnected"
                    },
                    {
                        "GeneralConnected",
                        "Connected"
                    },
                    {
                        "GeneralEnabled",
                        "Enabled"
                    },
                    {
                        "GeneralDisabled",
                        "Disabled"
                    },
                    {
                        "GeneralHealth",
                        "Health"
                    },
                    {
                        "GeneralBroken",
                        "Broken"
                    },
                    {
                        "GeneralMade",
                        "Made"
                    },
                    {
                        "GeneralTriggered",
                        "Triggered"
                    },
                    {
                        "GeneralCleared",
                        "Cleared"
                    },
                    {
                        "GeneralAlarm",
                        "Alarm"
                    },
                    {
                        "GeneralArmed",
                        "Armed"
                    },
                    {
                        "GeneralOverride",
                        "Override"
                    },
                    {
                        "GeneralFault",
                        "Fault"
                    },
                    {
                        "GeneralIRBO",
                        "IRBO"
                    },
                    {
                        "GeneralMotor",
                        "Motor"
                    },
                    {
                        "UnhealthyMCNotification",
                        "UnhealthyMCDescription"
                    },
                    {
                        "MotorControlSupplyNotification",
                        "MotorControlSupplyDescription"
                    },
                    {
                        "GeneralTemp",
                        "Temperature"
                    },
                    {
                        "GeneralOrigin",
                        "Origin"
                    },
                    {
                        "GeneralXMR",
                        "XMR"
                    },
                    {
                        "GeneralController",
                        "Controller"
                    },
                    {
                        "GeneralBatteries",
                        "Batteries"
                    },
                    {
                        "GeneralFuse",
                        "Fuse"
                    },
                    {
                        "GeneralBlown",
                        "Blown"
                    }
                };

                // For example, GeneralBlown gives Blown. No value in this table is also a key, so
                // applying it twice gives the same result as applying it once.
                var remappedLanguageResource = currentLanguageResource != null && languageResourceList.ContainsKey(currentLanguageResource) ?
                    languageResourceList[currentLanguageResource] :
                    currentLanguageResource;

                return remappedLanguageResource;
            }
            catch (Exception ex)
            {
				_loggerService.LogException(nameof(DataRemapService) + "." + nameof(DataRemapService.RemapNotificationLanguageResources), ex);
				// Same fallback as the image lookups: on any exception the original key is
				// returned, so a title or description is never lost here.
				return currentLanguageResource;
            }
        }
    }
}
