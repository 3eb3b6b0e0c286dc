/*
 * Turns one remote advertising packet for an operator into UI events and user notifications. Parse
 * publishes an operator status built from the packet's status byte and two notification flag
 * words. It then loads the stored operator record, builds Battery, Mains, Health and Alarm overlay
 * items, and publishes them as one overlay. Each check compares a flag bit in the packet with the
 * same bit in the flags saved from an earlier packet, and publishes a notification only when the
 * bit changes. After the checks run, the packet's flags are saved back to the database in the
 * background so the next packet has a baseline to compare against.
 */
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using LorviVio.Database;
using LorviVio.Events;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;
using Prism.Events;
using Shiny.Notifications;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorviVio.NotificationFlags;

/// <summary>
/// The class relies on members inherited from NotificationFlagParserBase: Operator,
/// UpdatingOperatorFlags and DbThreadMutex. Parse must set Operator before anything else, because
/// PublishNotification reads the operator's Name and ProductCode from it.
/// </summary>
public class NotificationFlagParserSlider : NotificationFlagParserBase
{
    #region Fields

    /// <summary>
    /// Carries the three events this parser raises: OperatorStatusParsedEvent, OverlayParsedEvent
    /// and NotificationGeneratedEvent.
    /// </summary>
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Used to look up the operator record by GUID, save that record's previous flag words, and
    /// insert each generated notification.
    /// </summary>
    private readonly IDatabaseService _bleRemoteDatabase;
    /// <summary>
    /// Sends the local device notification that PublishNotification builds for each flag change.
    /// </summary>
    private readonly INotificationManager _notificationManager;

    #endregion

    #region Ctor

    /// <summary>
    /// Stores the three services as given. None is checked for null here, so a missing service only
    /// fails at its first use during parsing.
    /// </summary>
    public NotificationFlagParserSlider(
        IEventAggregator eventAggregator,
        IDatabaseService bleRemoteDatabase,
        INotificationManager notificationManager)
    {
        _eventAggregator = eventAggregator;
        _bleRemoteDatabase = bleRemoteDatabase;
        _notificationManager = notificationManager;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Publishes the status first, then awaits the database-backed overlay build and publishes the
    /// overlay. Any change notifications are raised during that build, before the overlay event
    /// goes out.
    /// </summary>
    public override async Task Parse(OperatorModel operatorModel, RemoteAdvertisingPacket remoteAdvertisingPacket)
    {
        // assign the operator
        Operator = operatorModel;

        // publish the operator status
        var operatorStatus = OperatorStatusMap(remoteAdvertisingPacket);
        // The status takes its GUID from the packet, while the overlay below uses
        // operatorModel.Uuid. Both events refer to the same operator only if the caller passes a
        // matching model and packet.
        operatorStatus.OperatorGuid = remoteAdvertisingPacket.OperatorUuid;
        // This is published before GetOverlayItems is awaited, so subscribers get the status even
        // when the operator lookup finds no record and the overlay list is empty.
        _eventAggregator.GetEvent<OperatorStatusParsedEvent>().Publish(operatorStatus);
        
        // get all the overlay items
        var overlayItems = await GetOverlayItems(remoteAdvertisingPacket);

        // create the overlay
        var overlay = new OverlayModel
        {
            OperatorGuid = operatorModel.Uuid,
            OverlayItems = overlayItems
        };
        
        // publish the overlay
        _eventAggregator.GetEvent<OverlayParsedEvent>().Publish(overlay);
    }

    /// <summary>
    /// Maps the packet's status byte to an image and a localized title, then reads four boolean
    /// indicators straight from the flag words. It publishes no notifications and does not touch
    /// the database.
    /// </summary>
    private protected override OperatorStatusModel OperatorStatusMap(RemoteAdvertisingPacket remoteAdvertisingPacket)
    {
        var operatorStatus = new OperatorStatusModel();
        // The raw status value is cast to the firmware enum. Any value that matches none of the
        // six listed members falls through to the unknown image and title.
        switch ((Firmware.Enums.AppGateStatusEnum)remoteAdvertisingPacket.Packet.operatorStatus)
        {
            case Firmware.Enums.AppGateStatusEnum.Open:
                operatorStatus.ImageUri = "dx_status_open.png";
                operatorStatus.Title = LanguageResource.Open;
                break;
            case Firmware.Enums.AppGateStatusEnum.Closed:
                operatorStatus.ImageUri = "dx_status_closed.png";
                operatorStatus.Title = LanguageResource.Closed;
                break;
            case Firmware.Enums.AppGateStatusEnum.Opening:
                operatorStatus.ImageUri = "dx_status_opening.png";
                operatorStatus.Title = LanguageResource.Opening;
                break;
            case Firmware.Enums.AppGateStatusEnum.Closing:
                operatorStatus.ImageUri = "dx_status_closing.png";
                operatorStatus.Title = LanguageResource.Closing;
                break;
            case Firmware.Enums.AppGateStatusEnum.PartlyClosed:
                operatorStatus.ImageUri = "dx_status_partly_closed.png";
                operatorStatus.Title = LanguageResource.PartlyClosed;
                break;
            case Firmware.Enums.AppGateStatusEnum.PartlyOpen:
                operatorStatus.ImageUri = "dx_status_partly_open.png";
                operatorStatus.Title = LanguageResource.PartlyOpened;
                break;
            default:
                operatorStatus.ImageUri = "dx_status_unknown.png";
                operatorStatus.Title = LanguageResource.Unknown;
                break;
        }

        // Bit 24 of the first flag word marks the operator as lost. For example, flags1 =
        // 0x01000000 gives (0x01000000 & 0x01000000) != 0, which is true.
        operatorStatus.Lost = (remoteAdvertisingPacket.Packet.notificationFlags1 & (1 << 24)) != 0;
        // Only the image is replaced when the operator is lost; the title chosen by the switch
        // stays, so a lost operator can still be titled Open or Closed.
        if (operatorStatus.Lost)
            operatorStatus.ImageUri = "dx_status_unknown.png";
        // This bit 26 test matches the one CheckHealth uses to raise the limits-not-set and
        // limits-set notifications.
        operatorStatus.LimitsNotSet = (remoteAdvertisingPacket.Packet.notificationFlags1 & (1 << 26)) != 0;
        // Holiday lock is bit 7 of the second flag word, the same bit CheckHealth watches for its
        // enabled and disabled notifications.
        operatorStatus.HolidayLockEnabled = (remoteAdvertisingPacket.Packet.notificationFlags2 & (1 << 7)) != 0;
        // Keep open is bit 22 of the second flag word, also watched by CheckHealth.
        operatorStatus.KeepOpenEnabled = (remoteAdvertisingPacket.Packet.notificationFlags2 & (1 << 22)) != 0;
        return operatorStatus;
    }

    /// <summary>
    /// Loads the stored operator, runs the four checks against that record's previous flags, and
    /// starts saving the current flags only after every check has read the old ones.
    /// </summary>
    private protected override async Task<List<OverlayItemModel>> GetOverlayItems(RemoteAdvertisingPacket remoteAdvertisingPacket)
    {
        // The stored record provides PreviousFlags1 and PreviousFlags2, which serve as the
        // "before" side of every change comparison.
        var currentOperator = await _bleRemoteDatabase.GetOperatorByGuidAsync(remoteAdvertisingPacket.OperatorUuid);
        // With no stored operator, no checks run, so no notifications are published and no flags
        // are saved for this packet.
        if (currentOperator is null)
            return new List<OverlayItemModel>();

        // The four checks run in this fixed order, and each may publish notifications as it goes.
        // The D3_CORE test that follows removes the last item, which is the Alarm item, only after
        // CheckAlarm has already run, so alarm notifications are still published for that product
        // code.
        var overlayItems = new List<OverlayItemModel>
        {
            CheckBattery(remoteAdvertisingPacket, currentOperator),
            CheckMains(remoteAdvertisingPacket, currentOperator),
            CheckHealth(remoteAdvertisingPacket, currentOperator),
            CheckAlarm(remoteAdvertisingPacket, currentOperator)
        };
        
        // remove the alarm overlay item if the product version is a D3
        if (remoteAdvertisingPacket.Packet.productCode == Firmware.Enums.InfraVersionProductCodeEnum.D3_CORE)
            overlayItems.RemoveAt(overlayItems.Count - 1);

        // store the current flags if we are not already storing them
        _ = Task.Run(async () =>
        {
            // UpdatingOperatorFlags is shared through the base class. While one save is running,
            // later packets skip saving, and the next packet is then compared against whichever
            // flags were saved last.
            if (UpdatingOperatorFlags)
                return;
            // The flag is set before the record is changed so that another packet arriving during
            // the await sees it and returns.
            UpdatingOperatorFlags = true;
            // This overwrites the same record object the checks read from. That is only correct
            // because all four checks finished synchronously before this task was started.
            currentOperator.PreviousFlags1 = remoteAdvertisingPacket.Packet.notificationFlags1;
            currentOperator.PreviousFlags2 = remoteAdvertisingPacket.Packet.notificationFlags2;
            // Once this update completes, the next GetOperatorByGuidAsync call returns these words
            // as the baseline. If it throws, the line below does not run and the flag stays set.
            await _bleRemoteDatabase.UpdateOperatorAsync(currentOperator);
            UpdatingOperatorFlags = false;
        });
        
        // The list is returned without waiting for the background save to finish.
        return overlayItems;
    }

    /// <summary>
    /// Bit 0 of the first flag word clear means the battery is good. For example, with the previous
    /// flags1 = 0 and the current flags1 = 1, the state goes from good to bad, and a single
    /// BatteryError notification is raised.
    /// </summary>
    private protected override OverlayItemModel CheckBattery(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator)
    {
        var currentBatteryState = (remoteAdvertisingPacket.Packet.notificationFlags1 & (1 << 0)) == 0;
        var previousBatteryState= (currentOperator.PreviousFlags1 & (1 << 0)) == 0;
        
        // Only a change in the bit notifies. If the same bad value repeats in later packets, it
        // stays silent for as long as the saved baseline holds that value too.
        if (!currentBatteryState && previousBatteryState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "BatteryError", "CheckBattery", LanguageResource.CheckBatteryVoltageConnections);   
        }
        else if (currentBatteryState && !previousBatteryState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "BatteryRestored", "ConnectionBatteryRestored", LanguageResource.BatteryRestored);
        }
        
        // The overlay reflects only the current packet, whether or not a notification was raised.
        return new OverlayItemModel
        {
            Title = LanguageResource.Battery,
            ImageUri = "status_battery.png",
            Description = currentBatteryState ? LanguageResource.Good : LanguageResource.Low,
            IsHealthy = currentBatteryState
        };
    }

    /// <summary>
    /// Bit 1 of the first flag word clear means mains power is on. It follows the same change rules
    /// as the battery check, with a notification for power lost and another for power restored.
    /// </summary>
    private protected override OverlayItemModel CheckMains(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator)
    {
        var currentMainsState = (remoteAdvertisingPacket.Packet.notificationFlags1 & (1 << 1)) == 0;
        var previousMainsState = (currentOperator.PreviousFlags1 & (1 << 1)) == 0;

        if (!currentMainsState && previousMainsState)
        {
            // Raised only when the bit goes from clear to set.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Mains", "MainsProblem", LanguageResource.MainsPowerOff);       
        }
        else if (currentMainsState && !previousMainsState)
        {
            // Raised only when the bit goes from set to clear.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "MainsRestored", "MainsRestoredDescription", LanguageResource.MainsRestored);
        }

        return new OverlayItemModel
        {
            Title = LanguageResource.Power,
            ImageUri = "status_power.png",
            Description = currentMainsState ? LanguageResource.On : LanguageResource.Off,
            IsHealthy = currentMainsState
        };
    }

    /// <summary>
    /// Checks 39 fault or mode bits across both flag words. In each, a set bit is the fault state,
    /// and a notification is raised when the bit goes from clear to set. A few bits also notify
    /// when they clear. Thirty-six of the "good" states are combined into a single health result.
    /// </summary>
    private protected override OverlayItemModel CheckHealth(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator)
    {
        #region Fields

        // The current flag words are copied into locals once. The previous words are still read
        // from the operator record in each block.
        int flags1 = remoteAdvertisingPacket.Packet.notificationFlags1;
        int flags2 = remoteAdvertisingPacket.Packet.notificationFlags2;

        #endregion
        
        #region Flag 1 CheckConfiguration Logic

        // Every block follows the same pattern: state is true when the bit is clear. For example,
        // with bit 6 set now (flags1 = 0x40) and clear before, current is false and previous is
        // true, so the error notification fires once.
        var currentConfigurationState = (flags1 & (1 << 6)) == 0;
        var previousConfigurationState = (currentOperator.PreviousFlags1 & (1 << 6)) == 0;
        
        // This block has no else branch. When the bit clears again, nothing is reported, and the
        // only sign is that the health item returns to good.
        if (!currentConfigurationState && previousConfigurationState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "FileError", "InvalidFiles", LanguageResource.ConfigurationErrorContactSupport);  
        }
        
        #endregion
        
        #region Flag 1 CheckIO1 Logic

        var currentIo1State = (flags1 & (1 << 8)) == 0;
        var previousIo1State = (currentOperator.PreviousFlags1 & (1 << 8)) == 0;
        
        if (!currentIo1State && previousIo1State)
        {
            // All six IO blocks share the same title and the same format string, and differ only
            // in their bit (8 to 13) and their IO label.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OverCurrent", "IO 1", string.Format(LanguageResource.OverCurrentOnIo, "IO 1"));  
        }
        
        #endregion
        
        #region Flag 1 CheckIO2 Logic
        
        var currentIo2State = (flags1 & (1 << 9)) == 0;
        var previousIo2State = (currentOperator.PreviousFlags1 & (1 << 9)) == 0;
        
        if (!currentIo2State && previousIo2State)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OverCurrent", "IO 2", string.Format(LanguageResource.OverCurrentOnIo, "IO 2"));    
        }

        #endregion
        
        #region Flag 1 CheckIO3 Logic
        
        var currentIo3State = (flags1 & (1 << 10)) == 0;
        var previousIo3State = (currentOperator.PreviousFlags1 & (1 << 10)) == 0;
        
        if (!currentIo3State && previousIo3State)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OverCurrent", "IO 3", string.Format(LanguageResource.OverCurrentOnIo, "IO 3")); 
        }

        #endregion
        
        #region Flag 1 CheckIO4 Logic
        
        var currentIo4State = (flags1 & (1 << 11)) == 0;
        var previousIo4State = (currentOperator.PreviousFlags1 & (1 << 11)) == 0;
        
        if (!currentIo4State && previousIo4State)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OverCurrent", "IO 4", string.Format(LanguageResource.OverCurrentOnIo, "IO 4"));
        }

        #endregion
        
        #region Flag 1 CheckIO5 Logic
        
        var currentIo5State = (flags1 & (1 << 12)) == 0;
        var previousIo5State = (currentOperator.PreviousFlags1 & (1 << 12)) == 0;
        
        if (!currentIo5State && previousIo5State)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OverCurrent", "IO 5", string.Format(LanguageResource.OverCurrentOnIo, "IO 5"));
        }

        #endregion
        
        #region Flag 1 CheckIO6 Logic
        
        var currentIo6State = (flags1 & (1 << 13)) == 0;
        var previousIo6State = (currentOperator.PreviousFlags1 & (1 << 13)) == 0;
        
        if (!currentIo6State && previousIo6State)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OverCurrent", "IO 6", string.Format(LanguageResource.OverCurrentOnIo, "IO 6"));
        }

        #endregion
        
        #region Flag 1 Check12VAux Logic 
        
        var current12VState = (flags1 & (1 << 14)) == 0;
        var previous12VState = (currentOperator.PreviousFlags1 & (1 << 14)) == 0;
        
        if (!current12VState && previous12VState)
        {
            // The two auxiliary-rail blocks reuse the IO over-current text, with a rail label
            // instead of an IO number.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OverCurrent", "Aux 12V", string.Format(LanguageResource.OverCurrentOnIo, "12V Aux"));
        }

        #endregion
        
        #region Flag 1 Check24VAux Logic
        
        var current24VState = (flags1 & (1 << 15)) == 0;
        var previous24VState = (currentOperator.PreviousFlags1 & (1 << 15)) == 0;
        
        if (!current24VState && previous24VState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OverCurrent", "Aux 24V", string.Format(LanguageResource.OverCurrentOnIo, "24V Aux"));
        }
        
        #endregion
        
        #region Flag 1 Check HighTemp Logic
        
        var currentHighTempState = (flags1 & (1 << 16)) == 0;
        var previousHighTempState = (currentOperator.PreviousFlags1 & (1 << 16)) == 0;
        
        if (!currentHighTempState && previousHighTempState)
        {
            // Bit 16 of the first flag word is one of two high-temperature bits; the other is bit
            // 3 of the second word, with its own title and text further down.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "HBridge", "HighTemp", LanguageResource.ControllerOverheating);
        }

        #endregion
        
        #region Flag 1 CheckOverrideFault Logic
        
        var currentOverrideFaultState = (flags1 & (1 << 17)) == 0;
        var previousOverrideFaultState = (currentOperator.PreviousFlags1 & (1 << 17)) == 0;
        
        if (!currentOverrideFaultState && previousOverrideFaultState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Override", "Fault", LanguageResource.OverrideFault);
        }

        #endregion
        
        #region Flag 1 CheckIRBOTest Logic
        
        var currentIrboTestState = (flags1 & (1 << 19)) == 0;
        var previousIrboTestState = (currentOperator.PreviousFlags1 & (1 << 19)) == 0;
        
        if (!currentIrboTestState && previousIrboTestState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBO", "TestFailed", LanguageResource.OpeningBeamsTestFailed);
        }

        #endregion
        
        #region Flag 1 CheckIRBCTest Logic
        
        var currentIrbcTestState = (flags1 & (1 << 20)) == 0;
        var previousIrbcTestState = (currentOperator.PreviousFlags1 & (1 << 20)) == 0;
        
        if (!currentIrbcTestState && previousIrbcTestState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBC", "TestFailed", LanguageResource.ClosingBeamsTestFailed);
        }

        #endregion
        
        #region Flag 1 CheckMotorDisconnected Logic
        
        var currentMotorDisconnectedState = (flags1 & (1 << 22)) == 0;
        var previousMotorDisconnectedState = (currentOperator.PreviousFlags1 & (1 << 22)) == 0;
        
        if (!currentMotorDisconnectedState && previousMotorDisconnectedState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Motor", "Disconnected", LanguageResource.MotorDisconnected); 
        }

        #endregion
        
        #region Flag 1 CheckMaxCollisions Logic
        
        var currentMaxCollisionsState = (flags1 & (1 << 23)) == 0;
        var previousMaxCollisionsState = (currentOperator.PreviousFlags1 & (1 << 23)) == 0;
        
        if (!currentMaxCollisionsState && previousMaxCollisionsState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "MaxCollisions", "MaxCollisionsDescription", LanguageResource.MaximumCollisionsReached);    
        }

        #endregion
        
        #region Flag 1 CheckLimitsNotSet Logic
        
        // This is the same bit MapStatus exposes as LimitsNotSet. It notifies in both directions
        // but is not part of the health result.
        var currentLimitNotSetsState = (flags1 & (1 << 26)) == 0;
        var previousLimitNotSetsState = (currentOperator.PreviousFlags1 & (1 << 26)) == 0;
        
        if (!currentLimitNotSetsState && previousLimitNotSetsState)
        {
            // Raised when the limits become unset.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OperatorLimits", "NotSet", LanguageResource.LimitsNotSet);
        }
        else if (currentLimitNotSetsState && !previousLimitNotSetsState)
        {
            // Raised when the limits become set again.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OperatorLimits", "Set", LanguageResource.LimitsSet);
        }

        #endregion

        #region Flag 2 CheckHolidayLock Logic
        
        // Holiday lock notifies on both enable and disable, but is left out of the health result,
        // so turning it on does not mark the operator unhealthy.
        var currentHolidayLockState = (flags2 & (1 << 7)) == 0;
        var previousHolidayLockState =(currentOperator.PreviousFlags2 & (1 << 7)) == 0;
        
        if (!currentHolidayLockState && previousHolidayLockState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "HolidayLock", "Enabled", LanguageResource.HolidayLockEnabled);
        }
        else if (currentHolidayLockState && !previousHolidayLockState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "HolidayLock", "Disabled", LanguageResource.HolidayLockDisabled);
        }
        
        #endregion
        
        #region Flag 2 CheckKeepOpen Logic
        
        // Keep open is handled like holiday lock: it notifies in both directions and has no effect
        // on the health result.
        var currentKeepOpenState = (flags2 & (1 << 22)) == 0;
        var previousKeepOpenState = (currentOperator.PreviousFlags2 & (1 << 22)) == 0;
        
        if (!currentKeepOpenState && previousKeepOpenState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "KeepOpen", "Enabled", LanguageResource.KeepOpenEnabled);
        }
        else if (currentKeepOpenState && !previousKeepOpenState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "KeepOpen", "Disabled", LanguageResource.KeepOpenDisabled);
        }

        #endregion
        
        #region Flag 1 CheckBatteryReplacementNeeded Logit
        
        var currentBatteryReplacementNeededState = (flags1 & (1 << 28)) == 0;
        var previousBatteryReplacementNeededState = (currentOperator.PreviousFlags1 & (1 << 28)) == 0;
        
        if (!currentBatteryReplacementNeededState && previousBatteryReplacementNeededState)
        {
            // This call passes isUrgent as true. The other urgent calls in this method are for
            // power supply communication, battery connection, a missing origin magnet, the safety
            // beam connection and the origin sensor.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Battery", "ReplacementNeeded", LanguageResource.BatteryReplacementNeeded, true);
        }

        #endregion
        
        #region Flag 1 CheckUnhealthyMC Logic
        
        // 1 << 31 on an int is int.MinValue (-2147483648), so this test is true exactly when
        // flags1 is negative. For example, flags1 = -1 makes currentUnhealthyMcState false.
        var currentUnhealthyMcState = (flags1 & (1 << 31)) == 0;
        var previousUnhealthyMcState = (currentOperator.PreviousFlags1 & (1 << 31)) == 0;
        
        if (!currentUnhealthyMcState && previousUnhealthyMcState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "UnhealthyMC", "UnhealthyMCDescription", LanguageResource.ControllerFaultDetected);
        }

        #endregion
        
        #region Flag 2 CheckPossibleSlippage Logic
        
        // Bit 0 of the second word is separate from bit 15 below. The two slippage bits raise
        // different titles and different spoken texts.
        var currentPossibleSlippageState = (flags2 & (1 << 0)) == 0;
        var previousPossibleSlippageState = (currentOperator.PreviousFlags2 & (1 << 0)) == 0;
        
        if (!currentPossibleSlippageState && previousPossibleSlippageState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PossibleSlippage", "PossibleSlippageDescription", LanguageResource.RackSlippageDetectedWhileOpening);
        }

        #endregion
        
        #region Flag 2 CheckMotorControl Logic
        
        var currentMotorControlState = (flags2 & (1 << 2)) == 0;
        var previousMotorControlState = (currentOperator.PreviousFlags2 & (1 << 2)) == 0;
        
        if (!currentMotorControlState && previousMotorControlState)
        {
            // Several unrelated bits (2, 10 and 20 of the second word, and 31 of the first) share
            // the same spoken text but have different titles and descriptions.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "MotorControl", "MotorControlSupplyDescription", LanguageResource.ControllerFaultDetected);   
        }

        #endregion
        
        #region Flag 2 CheckHighTemp Logic
        
        var currentTemperatureState = (flags2 & (1 << 3)) == 0;
        var previousTemperatureState = (currentOperator.PreviousFlags2 & (1 << 3)) == 0;
        
        if (!currentTemperatureState && previousTemperatureState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Temperature", "HighTemp", LanguageResource.HighTemperatureDetected);
       
        }

        #endregion
        
        #region Flag 2 CheckOrigin Logic
        
        var currentOriginState = (flags2 & (1 << 9)) == 0;
        var previousOriginState = (currentOperator.PreviousFlags2 & (1 << 9)) == 0;
        
        if (!currentOriginState && previousOriginState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Origin", "Fault", LanguageResource.OriginSensorFaultDetected);       
        }

        #endregion
        
        #region Flag 2 CheckXMR Logic
        
        var currentXmrState = (flags2 & (1 << 10)) == 0;
        var previousXmrState = (currentOperator.PreviousFlags2 & (1 << 10)) == 0;
        
        if (!currentXmrState && previousXmrState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "XMR", "Fault", LanguageResource.ControllerFaultDetected);      
        }

        #endregion
        
        #region Flag 2 CheckController Logic
        
        var currentControllerState = (flags2 & (1 << 11)) == 0;
        var previousControllerState = (currentOperator.PreviousFlags2 & (1 << 11)) == 0;
        
        if (!currentControllerState && previousControllerState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Controller", "UnClipped", LanguageResource.ControllerUnClipped);  
        }

        #endregion
        
        #region Flag 2 CheckPowerSupply Logic

        var currentPowerSupplyState = (flags2 & (1 << 12)) == 0;
        var previousPowerSupplyState = (currentOperator.PreviousFlags2 & (1 << 12)) == 0;
        
        if (!currentPowerSupplyState && previousPowerSupplyState)
        {
            // A communication failure is urgent, while the matching restored notification in the
            // else branch is not.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PowerSupply", "CommunicationFailed", LanguageResource.PowerSupplyCommunicationFailed, true);  
        }
        else if (currentPowerSupplyState && !previousPowerSupplyState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PowerSupply", "CommunicationRestored", LanguageResource.PowerSupplyCommunicationRestored);
        }

        #endregion
        
        #region Flag 2 CheckBattery Logic
        
        var currentBatteryConnectionState = (flags2 & (1 << 13)) == 0;
        var previousBatteryConnectionState = (currentOperator.PreviousFlags2 & (1 << 13)) == 0;
        
        if (!currentBatteryConnectionState && previousBatteryConnectionState)
        {
            // Bit 13 of the second word tracks the battery connection and is separate from the
            // battery level in bit 0 of the first word, which CheckBattery reports.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Batteries", "Disconnected", LanguageResource.CheckBatteryConnection, true);
        }
        else if (currentBatteryConnectionState && !previousBatteryConnectionState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Batteries", "Connected", LanguageResource.BatteryConnected);
        }

        #endregion
        
        #region Flag 2 CheckMotor Logic
        
        var currentMotorState = (flags2 & (1 << 14)) == 0;
        var previousMotorState = (currentOperator.PreviousFlags2 & (1 << 14)) == 0;
        
        if (!currentMotorState && previousMotorState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Motor", "WireError", LanguageResource.CheckMotorWireConnection);
        }

        #endregion
        
        #region Flag 2 CheckSlippage Logic

        var currentSlippageState = (flags2 & (1 << 15)) == 0;
        var previousSlippageState = (currentOperator.PreviousFlags2 & (1 << 15)) == 0;
        
        if (!currentSlippageState && previousSlippageState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Slippage", "ClosedPosition", LanguageResource.RackSlippageClosing);   
        }

        #endregion
        
        #region Flag 2 CheckHighBatteryUsage Logic
        
        var currentHighBatteryUsageState = (flags2 & (1 << 16)) == 0;
        var previousHighBatteryUsageState = (currentOperator.PreviousFlags2 & (1 << 16)) == 0;
        
        if (!currentHighBatteryUsageState && previousHighBatteryUsageState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Batteries", "HighUseage", LanguageResource.HighBatteryUsage);
        }

        #endregion
        
        #region Flag 2 CheckPowerSupplyFault Logic
        
        var currentPowerSupplyFaultState = (flags2 & (1 << 17)) == 0;
        var previousPowerSupplyFaultState = (currentOperator.PreviousFlags2 & (1 << 17)) == 0;
        
        if (!currentPowerSupplyFaultState && previousPowerSupplyFaultState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PowerSupply", "Fault", LanguageResource.PowerSupplyFault);
      
        }

        #endregion
        
        #region Flag 2 CheckOriginMagneteMissing Logic

        var currentOriginMagnetMissingState = (flags2 & (1 << 18)) == 0;
        var previousOriginMagnetMissingState = (currentOperator.PreviousFlags2 & (1 << 18)) == 0;
        
        if (!currentOriginMagnetMissingState && previousOriginMagnetMissingState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Origin", "MagnetMissing", LanguageResource.CheckOriginMagnet, true);
        }

        #endregion
        
        #region Flag 2 CheckIRBConnection Logic

        var currentIrbConnectionState = (flags2 & (1 << 19)) == 0;
        var previousIrbConnectionState = (currentOperator.PreviousFlags2 & (1 << 19)) == 0;
        
        if (!currentIrbConnectionState && previousIrbConnectionState)
        {
            // Bit 19 of the second word is the beam connection. Beam alarms and the broken-or-made
            // state use other bits and are handled in CheckAlarm.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PhotonIRB", "Disconnected", LanguageResource.SafetyBeamsDisconnected, true);
        }
        else if (currentIrbConnectionState && !previousIrbConnectionState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PhotonIRB", "Connected", LanguageResource.SafetyBeamsConnected);
        }

        #endregion
        
        #region Flag 2 CheckTwelveVoltRail Logic
        
        var currentTwelveVoltRailState = (flags2 & (1 << 20)) == 0;
        var previousTwelveVoltRailState = (currentOperator.PreviousFlags2 & (1 << 20)) == 0;
        
        if (!currentTwelveVoltRailState && previousTwelveVoltRailState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "TwelveVoltRail", "Fault", LanguageResource.ControllerFaultDetected);
        }

        #endregion
        
        #region Flag 2 CheckFuse Logic

        var currentFuseState = (flags2 & (1 << 21)) == 0;
        var previousFuseState = (currentOperator.PreviousFlags2 & (1 << 21)) == 0;
        
        if (!currentFuseState && previousFuseState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Fuse", "Blown", LanguageResource.FuseBlown);
        }

        #endregion
        
        #region Flag 2 CheckPhotonIROLowBattery Logic
        
        var currentPhotonIrboLowBatteryState = (flags2 & (1 << 26)) == 0;
        var previousPhotonIrboLowBatteryState = (currentOperator.PreviousFlags2 & (1 << 26)) == 0;
        
        if (!currentPhotonIrboLowBatteryState && previousPhotonIrboLowBatteryState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "PhotonIRB", "LowBattery", LanguageResource.SafetyBeamsBatteryLow);
        }

        #endregion
        
        #region Flag 2 CheckOriginMagnetError Logic

        var currentOriginMagnetErrorState = (flags2 & (1 << 27)) == 0;
        var previousOriginMagnetErrorState = (currentOperator.PreviousFlags2 & (1 << 27)) == 0;
        
        if (!currentOriginMagnetErrorState && previousOriginMagnetErrorState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "Origin", "MagnetError", LanguageResource.OriginMagnetNotDetected);
        }

        #endregion
        
        #region Flag 2 CheckOriginSensor Logic

        var currentOriginSensorState = (flags2 & (1 << 28)) == 0;
        var previousOriginSensorState = (currentOperator.PreviousFlags2 & (1 << 28)) == 0;

        if (!currentOriginSensorState && previousOriginSensorState)
        {
            // This is the last fault block. It reuses the origin sensor spoken text already used
            // by bit 9, but with a different title and with urgency.
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "OriginSensor", "OriginSensorErrorDescription", LanguageResource.OriginSensorFaultDetected, true);
        }
        
        #endregion
        
        #region Calculate if we have any faults

        // determine if we have a fault
        var isGood = currentConfigurationState &&
                     currentIo1State &&
                     currentIo2State &&
                     currentIo3State &&
                     currentIo4State &&
                     currentIo5State &&
                     currentIo6State &&
                     current12VState &&
                     current24VState &&
                     currentHighTempState &&
                     currentOverrideFaultState &&
                     currentIrboTestState &&
                     currentIrbcTestState &&
                     currentMotorDisconnectedState &&
                     currentMaxCollisionsState &&
                     currentBatteryReplacementNeededState &&
                     currentUnhealthyMcState &&
                     currentPossibleSlippageState &&
                     currentMotorControlState &&
                     currentTemperatureState &&
                     currentOriginState && 
                     currentXmrState &&
                     currentControllerState &&
                     currentPowerSupplyState &&
                     currentBatteryConnectionState &&
                     currentMotorState &&
                     currentSlippageState &&
                     currentHighBatteryUsageState &&
                     currentPowerSupplyFaultState &&
                     currentOriginMagnetMissingState &&
                     currentIrbConnectionState &&
                     currentTwelveVoltRailState &&
                     currentFuseState &&
                     currentPhotonIrboLowBatteryState &&
                     currentOriginMagnetErrorState &&
                     currentOriginSensorState;

        #endregion
        
        // The description shows Good or Low from the combined result alone, with no indication of
        // which bit failed.
        return new OverlayItemModel
        {
            Title = LanguageResource.Health,
            ImageUri = "status_health.png",
            Description = isGood ? LanguageResource.Good : LanguageResource.Low,
            IsHealthy = isGood
        };
    }

    /// <summary>
    /// This check uses the opposite sense to the health checks: a set bit means the alarm is
    /// active. It notifies both when an alarm triggers and when it clears.
    /// </summary>
    private protected override OverlayItemModel CheckAlarm(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator)
    {
        #region Fields

        // flag1 is not used for the alarm, so just assign it for completeness sake
        int flags1 = remoteAdvertisingPacket.Packet.notificationFlags1;
        // Only the second word is read here. Bits 4, 5, 6 and 8 are the alarm inputs.
        int flags2 = remoteAdvertisingPacket.Packet.notificationFlags2;

        #endregion
        
        #region Flag 2 CheckIROAlarm Logic

        // For example, flags2 = 0x10 sets bit 4, so currentIrboAlarmState is true. If bit 4 was
        // clear in the saved flags, the triggered notification fires once.
        var currentIrboAlarmState = (flags2 & (1 << 4)) != 0;
        var previousIrboAlarmState = (currentOperator.PreviousFlags2 & (1 << 4)) != 0;

        // Neither direction passes isUrgent, so all alarm notifications are stored as non-urgent.
        if (currentIrboAlarmState && !previousIrboAlarmState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBOAlarm", "Triggered", LanguageResource.OpeningSafetyBreamAlarmTriggered);
        }
        else if (!currentIrboAlarmState && previousIrboAlarmState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBOAlarm", "Cleared", LanguageResource.OpeningSafetyBreamAlarmCleared);
        }
        
        #endregion
        
        #region Flag 2 CheckIRBCAlarm Logic
        
        // Bit 5 follows the same rules as bit 4, with its own title and text.
        var currentIrbcAlarmState = (flags2 & (1 << 5)) != 0;
        var previousIrbcAlarmState = (currentOperator.PreviousFlags2 & (1 << 5)) != 0;
        
        if (currentIrbcAlarmState && !previousIrbcAlarmState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBCAlarm", "Triggered", LanguageResource.ClosingSafetyBreamAlarmTriggered);
        }
        else if (!currentIrbcAlarmState && previousIrbcAlarmState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBCAlarm", "Cleared", LanguageResource.ClosingSafetyBeamsAlarmCleared);
        }

        #endregion
        
        #region Flag 2 CheckXMRAlarm Logic
        
        // Bit 6 follows the same rules as bit 4, with its own title and text.
        var currentXmrAlarmState = (flags2 & (1 << 6)) != 0;
        var previousXmrAlarmState = (currentOperator.PreviousFlags2 & (1 << 6)) != 0;
        
        if (currentXmrAlarmState && !previousXmrAlarmState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "XMRAlarm", "Triggered", LanguageResource.TamperAlarmTriggered);
        }
        else if (!currentXmrAlarmState && previousXmrAlarmState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "XMRAlarm", "Cleared", LanguageResource.TamperAlarmCleared);
        }

        #endregion
        
        #region CheckIRBState Logix
        
        // A broken beam, bit 8, counts as a trigger in its own right, even when none of the three
        // alarm bits is set.
        var currentSafetyBeamsState = (flags2 & (1 << 8)) != 0;
        var previousSafetyBeamsState = (currentOperator.PreviousFlags2 & (1 << 8)) != 0;
        
        if (currentSafetyBeamsState && !previousSafetyBeamsState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBState", "Broken", LanguageResource.SafetyBeamsBroken);
        }
        else if (!currentSafetyBeamsState && previousSafetyBeamsState)
        {
            PublishNotification(remoteAdvertisingPacket.OperatorUuid, "IRBState", "Made", LanguageResource.SafetyBeamsMade);
        } 

        #endregion
        
        #region Calculate if we are triggered

        // Any one of the four bits being set makes the item triggered. For example, flags2 = 0x100
        // gives triggered with no alarm bit set.
        var isTriggered = currentIrboAlarmState || currentIrbcAlarmState || currentXmrAlarmState || currentSafetyBeamsState;

        #endregion
        
        // create an overlay item for the alarm
        return new OverlayItemModel
        {
            Title = LanguageResource.Alarm,
            ImageUri = "status_alarm.png",
            Description = isTriggered ? LanguageResource.Triggered : LanguageResource.Armed,
            IsHealthy = !isTriggered
        };
    }
    
    /// <summary>
    /// Each notification is published to the view model, shown, spoken when enabled and stored;
    /// the database inserts run one at a time.
    /// </summary>
    private protected override void PublishNotification(System.Guid operatorGuid, string title, string description, string textToSpeechDescription, bool isUrgent = false)
    {
        // The record shared by the view model event and the database insert. Operator comes from
        // the last Parse call, and each record is saved as unread with the current local time.
        var notification =  new NotificationModel
        {
            OperatorGuid = operatorGuid,
            OperatorName = Operator.Name,
            Title = title,
            Description = description,
            Type = 0,
            Timestamp = DateTime.Now,
            Read = false,
            Urgent = isUrgent,
            NotificationImage = "device_dx.png",
            ProductCode = Operator.ProductCode,
            NotificationTextToSpeech = textToSpeechDescription
        };
        
        // publish the notification to the view model
        _eventAggregator.GetEvent<NotificationGeneratedEvent>().Publish(notification);
        
        // create the local Shiny notification
        var localNotification = new Notification
        {
            Title = Operator.Name + " " + LanguageHelpers.Translate(title),
            Message = LanguageHelpers.Translate(description),
            Channel = "com.velnevel.dranonoremote.blechannel"
        };
        
        // show the notification
        _ = Task.Run(async () => await _notificationManager.Send(localNotification));

        // Speech is off unless the stored preference has been set to true; false is the default
        // when the key is missing.
        if (Preferences.Get("IsNotificationTextToSpeechEnabled", false))
        {
            // Speech is started and not awaited, so this method returns while the text is still
            // being spoken.
            _ = TextToSpeech.SpeakAsync(Operator.Name + " " + LanguageHelpers.Translate(textToSpeechDescription));
        }
       

        // store the notification in the db
        _ = Task.Run(async () =>
        {
            // An insert waits for the one before it to finish.
            await DbThreadMutex.WaitAsync();
            try
            {
                // The insert runs on the thread pool, after the event and the local notification
                // have already been issued, so the view model can see a notification before it is
                // saved.
                await _bleRemoteDatabase.AddNotificationAsync(notification);
            }
            finally
            {
                // Releasing in finally means a failed insert still lets the next queued insert
                // proceed.
                DbThreadMutex.Release();
            }
        });
    }
    
    #endregion
}
