/*
 * Turns one advertising packet from a garage door operator into a door status, four overlay tiles
 * (battery, power, health and alarm) and user notifications. Parse records the operator for
 * PublishNotification and publishes the mapped status. It then loads the stored operator and runs
 * the four Check methods in turn. Each Check compares bits of notificationFlags1 with the
 * PreviousFlags1 saved from an earlier packet, so every notification fires only when its bit
 * differs from before. The current flags are then saved in the background as the new previous
 * flags. Each notification is published as an event, shown locally, optionally spoken and saved
 * under DbThreadMutex.
 */
using Prism.Events;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Firmware.Enums;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using Shiny.Notifications;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace LorviVio.NotificationFlags
{
    public class NotificationFlagParserGarage : NotificationFlagParserBase
    {
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Used to load the operator with its previous flags, to save the new flags and to store
        /// each notification.
        /// </summary>
        private readonly IDatabaseService _bleRemoteDatabase;
        private readonly INotificationManager _notificationManager;

        public NotificationFlagParserGarage(IEventAggregator eventAggregator, IDatabaseService bleRemoteDatabase, INotificationManager notificationManager)
        {
            _eventAggregator = eventAggregator;
            _bleRemoteDatabase = bleRemoteDatabase;
            _notificationManager = notificationManager;
        }
        /// <summary>
        /// Operator must be assigned first, because PublishNotification, reached through
        /// GetOverlayItems, dereferences it. The status event goes out before the database lookup,
        /// so subscribers still get the door state when the operator is not found and the overlay
        /// comes back empty.
        /// </summary>
        public override async Task Parse(OperatorModel operatorModel, RemoteAdvertisingPacket remoteAdvertisingPacket)
        {
            Operator = operatorModel;
            var operatorStatus = OperatorStatusMap(remoteAdvertisingPacket);
            // The status is keyed by the packet's OperatorUuid, while the overlay below is keyed
            // by operatorModel.Uuid.
            operatorStatus.OperatorGuid = remoteAdvertisingPacket.OperatorUuid;
            _eventAggregator.GetEvent<OperatorStatusParsedEvent>().Publish(operatorStatus);
            var overlay = new OverlayModel()
            {
                OperatorGuid = operatorModel.Uuid,
                OverlayItems = await GetOverlayItems(remoteAdvertisingPacket)
            };
            _eventAggregator.GetEvent<OverlayParsedEvent>().Publish(overlay);
        }
        /// <summary>
        /// A status value not listed in the switch leaves ImageUri and Title at their defaults, but
        /// the flag bits are still read. In flags &amp; 1 &lt;&lt; n the shift binds first, so 1
        /// &lt;&lt; 10 is 1024, and a packet with notificationFlags1 = 0x0400 sets Lost.
        /// </summary>
        private protected override OperatorStatusModel OperatorStatusMap(RemoteAdvertisingPacket remoteAdvertisingPacket)
        {
            var operatorStatus = new OperatorStatusModel();

            switch ((AppMobileDoorStatusEnum)remoteAdvertisingPacket.Packet.operatorStatus)
            {
                case AppMobileDoorStatusEnum.Closed:
                    operatorStatus.ImageUri = "sdo_status_closed.png";
                    operatorStatus.Title = LanguageResource.Closed;
                    break;
                case AppMobileDoorStatusEnum.Closing:
                    operatorStatus.ImageUri = "sdo_status_closing.png";
                    operatorStatus.Title = LanguageResource.Closing;
                    break;
                case AppMobileDoorStatusEnum.Learn:
                    operatorStatus.ImageUri = "sdo_status_unknown.png";
                    operatorStatus.Title = LanguageResource.LimitsNotSet;
                    break;
                case AppMobileDoorStatusEnum.Lost:
                    operatorStatus.ImageUri = "sdo_status_unknown.png";
                    operatorStatus.Title = LanguageResource.Lost;
                    break;
                case AppMobileDoorStatusEnum.Open:
                    operatorStatus.ImageUri = "sdo_status_open.png";
                    operatorStatus.Title = LanguageResource.Open;
                    break;
                case AppMobileDoorStatusEnum.Opening:
                    operatorStatus.ImageUri = "sdo_status_opening.png";
                    operatorStatus.Title = LanguageResource.Opening;
                    break;
                case AppMobileDoorStatusEnum.PartiallyOpen:
                    operatorStatus.ImageUri = "sdo_status_partly_open.png";
                    operatorStatus.Title = LanguageResource.PartlyOpened;
                    break;
            }

            // When bit 10 is set, the image becomes the unknown picture whatever the switch chose,
            // but the switch's Title is kept. For example, status Open with bit 10 set shows the
            // unknown image titled Open.
            operatorStatus.Lost = (remoteAdvertisingPacket.Packet.notificationFlags1 & 1 << 10) != 0;
            if (operatorStatus.Lost)
                operatorStatus.ImageUri = "sdo_status_unknown.png";

            // Bits 11, 19 and 20 only set booleans here. Their notifications come from
            // CheckHealth.
            operatorStatus.LimitsNotSet = (remoteAdvertisingPacket.Packet.notificationFlags1 & 1 << 11) != 0;

            operatorStatus.HolidayLockEnabled = (remoteAdvertisingPacket.Packet.notificationFlags1 & 1 << 19) != 0;
            operatorStatus.KeepOpenEnabled = (remoteAdvertisingPacket.Packet.notificationFlags1 & 1 << 20) != 0;

            return operatorStatus;
        }

        /// <summary>
        /// Loads the stored operator to get PreviousFlags1. If none is found, it returns an empty
        /// list, so no Check runs, no notification is sent and no flags are saved. The checks run
        /// in initializer order (battery, mains, health, alarm), and their notifications are
        /// published in that order.
        /// </summary>
        private protected override async Task<List<OverlayItemModel>> GetOverlayItems(RemoteAdvertisingPacket remoteAdvertisingPacket)
        {
            var currentOperator = await _bleRemoteDatabase.GetOperatorByGuidAsync(remoteAdvertisingPacket.OperatorUuid);
            if (currentOperator == null)
                return [];

            var overlayItems = new List<OverlayItemModel>
            {
                CheckBattery(remoteAdvertisingPacket, currentOperator),
                CheckMains(remoteAdvertisingPacket, currentOperator),
                CheckHealth(remoteAdvertisingPacket, currentOperator),
                CheckAlarm(remoteAdvertisingPacket, currentOperator)
            };

            // The save is started without awaiting, so the overlay is returned before the new
            // previous flags are stored. A packet that arrives while a save is running skips its
            // own save. Its flags are then never stored as previous, and later packets are
            // compared with the last flags that were saved.
            _ = Task.Run(async () =>
            {
                if (UpdatingOperatorFlags)
                    return;

                UpdatingOperatorFlags = true;
                // Both flag words are stored, though the Check methods here compare only
                // PreviousFlags1.
                currentOperator.PreviousFlags1 = remoteAdvertisingPacket.Packet.notificationFlags1;
                currentOperator.PreviousFlags2 = remoteAdvertisingPacket.Packet.notificationFlags2;
                await _bleRemoteDatabase.UpdateOperatorAsync(currentOperator);
                UpdatingOperatorFlags = false;
            });

            return overlayItems;
        }

        /// <summary>
        /// Bit 9 (512) set means low battery. Despite its name, batteryStateChanged is true when
        /// the previous bit 9 was clear, so the notification fires only on the clear-to-set edge.
        /// For example, previous 0 and current 512 notifies. The next packet with 512 again does
        /// not, and clearing the bit sends nothing.
        /// </summary>
        private protected override OverlayItemModel CheckBattery(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator)
        {
            var batteryIsGood = (remoteAdvertisingPacket.Packet.notificationFlags1 & 1 << 9) == 0;
            var batteryStateChanged = (currentOperator.PreviousFlags1 & 1 << 9) == 0;

            if (!batteryIsGood && batteryStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "BatteryLow", "DeviceBatteryLow", LanguageResource.BatteryLow);
            }

            return new OverlayItemModel()
            {
                Title = LanguageResource.Battery,
                ImageUri = "status_battery.png",
                Description = batteryIsGood ? LanguageResource.Good : LanguageResource.Low,
                IsHealthy = batteryIsGood
            };
        }
        /// <summary>
        /// Bit 16 is reported on both edges. Set after clear sends the mains problem notification,
        /// and clear after set sends mains restored.
        /// </summary>
        private protected override OverlayItemModel CheckMains(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator)
        {
            var flags = remoteAdvertisingPacket.Packet.notificationFlags1;

            // Mains Notifications
            if ((flags & 1 << 16) != 0)
            {
                if ((currentOperator.PreviousFlags1 & 1 << 16) == 0)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Mains", LanguageResource.MainsProblem, LanguageResource.MainsPowerOff);
                }
            }
            else if ((currentOperator.PreviousFlags1 & 1 << 16) != 0)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "MainsRestored", "MainsRestoredDescription", LanguageResource.MainsRestored);
            }


            // Bit 6 (64) set means low mains voltage. Like the battery bit, it notifies only on
            // the clear-to-set edge.
            var mainsVoltageIsGood = (flags & 1 << 6) == 0;
            var mainVoltageStateChanged = (currentOperator.PreviousFlags1 & 1 << 6) == 0;
            if (!mainsVoltageIsGood && mainVoltageStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "LowPower", "DeviceLowPower", LanguageResource.MainsVoltageLow);
            }

            // The mask 1 << 6 | 1 << 16 is 65600, so power shows On only when both bits are clear.
            // Flags of 64 give a nonzero result and show Off, even with no mains problem bit set.
            var power = (flags & (1 << 6 | 1 << 16)) == 0;
            return new OverlayItemModel()
            {
                Title = LanguageResource.Power,
                ImageUri = "status_power.png",
                Description = power ? LanguageResource.On : LanguageResource.Off,
                IsHealthy = power
            };
        }
        /// <summary>
        /// Each block compares one bit of notificationFlags1 with the same bit of PreviousFlags1. A
        /// ...StateChanged or ...Changed variable is true when the previous bit was clear. So "not
        /// good and changed" is the clear-to-set edge, and, where present, "good and not changed"
        /// is the set-to-clear edge. Bits 17, 11, 12, 19, 20 and 21 notify on both edges. Bits 0,
        /// 2, 3, 4, 5, 7, 8 and 15 notify only when they become set.
        /// </summary>
        private protected override OverlayItemModel CheckHealth(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator)
        {
            var flags1 = remoteAdvertisingPacket.Packet.notificationFlags1;
            var flags2 = remoteAdvertisingPacket.Packet.notificationFlags2;
            // IRB Alarm Error Notifications
            if ((flags1 & 1 << 17) != 0)
            {
                if ((currentOperator.PreviousFlags1 & 1 << 17) == 0)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBError", "IRBAlarmError", LanguageResource.SafetyBeamAlarmError);
                }
            }
            else if ((currentOperator.PreviousFlags1 & 1 << 17) != 0)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBErrorCleared", "IRBAlarmErrorCleared", LanguageResource.SafetyBeamAlarmErrorCleared);
            }

            var obstructionIsGood = (flags1 & 1 << 0) == 0;
            var obstructionStateChanged = (currentOperator.PreviousFlags1 & 1 << 0) == 0;
            if (!obstructionIsGood && obstructionStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Collision", "CollisionDetected", LanguageResource.CollisionDetectedTts);
            }

            var balanceIsGood = (flags1 & 1 << 2) == 0;
            var balanceStateChanged = (currentOperator.PreviousFlags1 & 1 << 2) == 0;
            if (!balanceIsGood && balanceStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "DoorError", "ImbalanceDetected", LanguageResource.DoorNotBalanced);
            }

            var runTimeIsGood = (flags1 & 1 << 3) == 0;
            var runTimeStateChanged = (currentOperator.PreviousFlags1 & 1 << 3) == 0;
            if (!runTimeIsGood && runTimeStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "RunTimeExceeded", "RunTimeExceededDescription", LanguageResource.MotorRunTimeLimitOperation);
            }

            var currentSensorFlagIsGood = (flags1 & 1 << 4) == 0;
            var currentSensorFlagStateChanged = (currentOperator.PreviousFlags1 & 1 << 4) == 0;
            if (!currentSensorFlagIsGood && currentSensorFlagStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "CurrentSensor", "CurrentSensorDescription", LanguageResource.ControllerFaultDetected);
            }

            var maxCollisionsIsGood = (flags1 & 1 << 5) == 0;
            var maxCollisionsStateChanged = (currentOperator.PreviousFlags1 & 1 << 5) == 0;
            if (!maxCollisionsIsGood && maxCollisionsStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "MaxCollisions", "MaxCollisionsDescription", LanguageResource.MaximumCollisionsReached);
            }

            var driveFaultIsGood = (flags1 & 1 << 7) == 0;
            var driveFaultStateChanged = (currentOperator.PreviousFlags1 & 1 << 7) == 0;
            if (!driveFaultIsGood && driveFaultStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "DriveFault", "DriveFaultDescription", LanguageResource.ControllerFaultDetected);
            }

            var dossFaultIsGood = (flags1 & 1 << 8) == 0;
            var dossFaultStateChanged = (currentOperator.PreviousFlags1 & 1 << 8) == 0;
            if (!dossFaultIsGood && dossFaultStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "DOSSFault", "DOSSFaultDescription", LanguageResource.ControllerFaultDetected);
            }

            // Bit 11 set after clear notifies limits not set, and clear after set notifies limits
            // set. Like bits 19 and 20, it is left out of the health result below.
            var positionLimitIsGood = (flags1 & 1 << 11) == 0;
            var positionLimitStateChanged = (currentOperator.PreviousFlags1 & 1 << 11) == 0;
            if (!positionLimitIsGood)
            {
                if (positionLimitStateChanged)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OperatorLimits", "NotSet", LanguageResource.LimitsNotSet);
                }
            }
            else if (!positionLimitStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OperatorLimits", "Set", LanguageResource.LimitsSet);
            }

            // Reads notificationFlags1 again, so flags12 holds the same value as flags1. The same
            // is true of flags, flags13, flags14 and flags15 further down.
            var flags12 = remoteAdvertisingPacket.Packet.notificationFlags1;
            var photonIrbIsGood = (flags12 & 1 << 12) == 0;
            var photonIrbStateChanged = (currentOperator.PreviousFlags1 & 1 << 12) == 0;
            if (!photonIrbIsGood)
            {
                if (photonIrbStateChanged)
                {
                    // The only call in this class that marks a notification urgent.
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PhotonIRB", "Disconnected", LanguageResource.SafetyBeamsDisconnected, true);
                }
            }
            else if (!photonIrbStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PhotonIRB", "Connected", LanguageResource.SafetyBeamsConnected);
            }

            var flags = remoteAdvertisingPacket.Packet.notificationFlags1;
            // Bit 15 has no cleared notification. While it stays set, the health tile stays
            // unhealthy.
            var irbBatteryLow = (flags & 1 << 15) != 0;
            if (irbBatteryLow)
            {
                if ((currentOperator.PreviousFlags1 & 1 << 15) == 0)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PhotonIRB", "LowBattery", LanguageResource.SafetyBeamsLowBatteries);
                }
            }

            var flags13 = remoteAdvertisingPacket.Packet.notificationFlags1;
            var holidayLockIsGood = (flags13 & 1 << 19) == 0;
            var holidayLockChanged = (currentOperator.PreviousFlags1 & 1 << 19) == 0;
            if (!holidayLockIsGood)
            {
                if (holidayLockChanged)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "HolidayLock", "Enabled", LanguageResource.HolidayLockEnabled);
                }
            }
            else if (!holidayLockChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "HolidayLock", "Disabled", LanguageResource.HolidayLockDisabled);
            }

            var flags14 = remoteAdvertisingPacket.Packet.notificationFlags1;
            var keepOpenIsGood = (flags14 & 1 << 20) == 0;
            var keepOpenChanged = (currentOperator.PreviousFlags1 & 1 << 20) == 0;
            if (!keepOpenIsGood)
            {
                if (keepOpenChanged)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "KeepOpen", "Enabled", LanguageResource.KeepOpenEnabled);
                }
            }
            else if (!keepOpenChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "KeepOpen", "Disabled", LanguageResource.KeepOpenDisabled);
            }

            var flags15 = remoteAdvertisingPacket.Packet.notificationFlags1;
            var lowBatteryPreventingMotionIsGood = (flags15 & 1 << 21) == 0;
            var lowBatteryPreventingMotionChanged = (currentOperator.PreviousFlags1 & 1 << 21) == 0;
            if (!lowBatteryPreventingMotionIsGood)
            {
                if (lowBatteryPreventingMotionChanged)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "LowBatteryPreventingMotion", "LowBatteryPreventingMotionEnabledDescription", LanguageResource.BatteryVoltageTooLowCharging);
                }
            }
            else if (!lowBatteryPreventingMotionChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "LowBatteryPreventingMotion", "LowBatteryPreventingMotionDisabledDescription", LanguageResource.MinimumBatteryVoltageReached);
            }

            // Health is good only when bits 0, 2, 3, 4, 5, 7, 8, 12, 15, 17 and 21 are all clear.
            // A set bit 11, 19 or 20 sends notifications but does not change this result. The
            // unhealthy description reuses LanguageResource.Low.
            var health = (flags1 & 1 << 17) == 0
                         && obstructionIsGood
                         && balanceIsGood
                         && runTimeIsGood
                         && currentSensorFlagIsGood
                         && maxCollisionsIsGood
                         && driveFaultIsGood
                         && dossFaultIsGood
                         && !irbBatteryLow
                         && photonIrbIsGood
                         && lowBatteryPreventingMotionIsGood;
            return new OverlayItemModel()
            {
                Title = LanguageResource.Health,
                ImageUri = "status_health.png",
                Description = health ? LanguageResource.Good : LanguageResource.Low,
                IsHealthy = health
            };
        }
        /// <summary>
        /// The sense is inverted compared with the other checks: irbStateChanged and
        /// xmrStateChanged are true when the previous bit was set. So bit 18 set after clear sends
        /// beams broken, and clear after set sends beams made. Bit 14 does the same with the tamper
        /// alarm triggered and cleared.
        /// </summary>
        private protected override OverlayItemModel CheckAlarm(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator)
        {
            var flags1 = remoteAdvertisingPacket.Packet.notificationFlags1;
            _ = remoteAdvertisingPacket.Packet.notificationFlags2;
            var irbIsBroken = (flags1 & 1 << 18) != 0;
            var irbStateChanged = (currentOperator.PreviousFlags1 & 1 << 18) != 0;
            if (irbIsBroken)
            {
                if (!irbStateChanged)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRB", "Broken", LanguageResource.SafetyBeamsBroken);
                }
            }
            else if (irbStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRB", "Made", LanguageResource.SafetyBeamsMade);
            }

            var flags = remoteAdvertisingPacket.Packet.notificationFlags1;
            var xmrIsTriggered = (flags & 1 << 14) != 0;
            var xmrStateChanged = (currentOperator.PreviousFlags1 & 1 << 14) != 0;
            if (xmrIsTriggered)
            {
                if (!xmrStateChanged)
                {
                    PublishNotification(remoteAdvertisingPacket.OperatorUuid, "XMRAlarm", "Triggered", LanguageResource.TamperAlarmTriggered);
                }
            }
            else if (xmrStateChanged)
            {
                PublishNotification(remoteAdvertisingPacket.OperatorUuid, "XMRAlarm", "Cleared", LanguageResource.TamperAlarmCleared);
            }

            // Either bit being set shows Triggered. For example, flags with only bit 14 (16384)
            // set give an unhealthy alarm tile.
            var alarmIsTriggered = irbIsBroken || xmrIsTriggered;
            return new OverlayItemModel()
            {
                Title = LanguageResource.Alarm,
                ImageUri = "status_alarm.png",
                Description = alarmIsTriggered ? LanguageResource.Triggered : LanguageResource.Armed,
                IsHealthy = !alarmIsTriggered
            };
        }
        /// <summary>
        /// Takes the operator name and product code from Operator, so it needs Parse to have run.
        /// The NotificationModel keeps title and description as passed. The local notification runs
        /// both through LanguageHelpers.Translate and puts the operator name before the title.
        /// </summary>
        private protected override void PublishNotification(Guid operatorGuid, string title, string description, string textToSpeechDescription, bool isUrgent = false)
        {
            var notification = new NotificationModel
            {
                OperatorGuid = operatorGuid,
                OperatorName = Operator!.Name,
                Title = title,
                Description = description,
                Type = 0,
                Timestamp = DateTime.Now,
                Read = false,
                Urgent = isUrgent,
                NotificationImage = "device_sdo4.png",
                ProductCode = Operator!.ProductCode,
                NotificationTextToSpeech = textToSpeechDescription,
            };

            // The event is published synchronously. The local notification, speech and save that
            // follow are all started without waiting for them.
            _eventAggregator.GetEvent<NotificationGeneratedEvent>().Publish(notification);

            var localNotification = new global::Shiny.Notifications.Notification
            {
                Title = $"{Operator!.Name} {LanguageHelpers.Translate(title)}",
                Message = LanguageHelpers.Translate(description),
                Channel = "com.velnevel.dranonoremote.blechannel"
            };

            _ = Task.Run(async () =>
            {
                await _notificationManager.Send(localNotification);
            });

            // Speech stays off unless the preference has been stored as true. SpeakAsync is not
            // awaited, so this method returns before speaking finishes.
            var isNotificationTextToSpeechEnabled = Preferences.Get("IsNotificationTextToSpeechEnabled", false);
            if (isNotificationTextToSpeechEnabled)
                TextToSpeech.SpeakAsync($"{Operator!.Name} {LanguageHelpers.Translate(textToSpeechDescription)}");

            _ = Task.Run(async () =>
            {
                // A save waits for the one before it to finish.
                await DbThreadMutex.WaitAsync();
                try
                {
                    await _bleRemoteDatabase.AddNotificationAsync(notification);
                }
                finally
                {
                    // Releasing in finally means a save that throws still frees the mutex, so
                    // later saves are not blocked.
                    DbThreadMutex.Release();
                }
            });
        }
    }
}
