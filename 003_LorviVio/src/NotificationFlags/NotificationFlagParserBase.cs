/*
 * Declares the contract for turning an operator's advertising packet into a door status, overlay
 * items and notifications. Parse is the public entry point. The mapping, overlay, check and
 * publish steps are private protected, so only derived parsers supply and call them. Operator
 * holds the operator from the latest Parse call so that notifications can name it. The other two
 * fields coordinate the background database writes that a derived parser starts.
 */
using LorviVio.Models;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using LorviVio.Firmware.Enums;

namespace LorviVio.NotificationFlags
{
    public abstract class NotificationFlagParserBase
    {
        /// <summary>
        /// Null until a derived Parse assigns it. Code that builds notifications reads it without a
        /// null check, so Parse has to run first.
        /// </summary>
        public OperatorModel? Operator;
        /// <summary>
        /// A plain bool that derived code reads and sets around its write of the previous flags. It
        /// tells a new packet whether a write is already running.
        /// </summary>
        public bool UpdatingOperatorFlags = false;
        /// <summary>
        /// This is held while a notification is being saved, so the saves run one at a time.
        /// </summary>
        public readonly SemaphoreSlim DbThreadMutex = new(1, 1);

        public abstract Task Parse(OperatorModel operatorModel, RemoteAdvertisingPacket remoteAdvertisingPacket);
        private protected abstract OperatorStatusModel OperatorStatusMap(RemoteAdvertisingPacket remoteAdvertisingPacket);
        private protected abstract Task<List<OverlayItemModel>> GetOverlayItems(RemoteAdvertisingPacket remoteAdvertisingPacket);
        private protected abstract OverlayItemModel CheckBattery(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator);
        private protected abstract OverlayItemModel CheckMains(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator);
        private protected abstract OverlayItemModel CheckHealth(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator);
        private protected abstract OverlayItemModel CheckAlarm(RemoteAdvertisingPacket remoteAdvertisingPacket, OperatorModel currentOperator);
        private protected abstract void PublishNotification(Guid operatorGuid, string title, string description, string textToSpeechDescription, bool isUrgent = false);
    }
}
