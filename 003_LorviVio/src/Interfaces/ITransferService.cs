/*
 * Declares the transfer contract for scanning for operators, opening and closing connections, and
 * reading memory objects and files by logical address and size.
 */
using LorviVio.Firmware.Enums;
using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Models;

namespace LorviVio.Interfaces
{
    public interface ITransferService
    {
        public Task<RamFileReadCompletedEventArgs> RequestRamObject(LogicalAddressesEnum logicalAddressesEnum, int objectSize);

        TRANSFER_PROTOCOL_RESULT StartScanningForOperators();

        TRANSFER_PROTOCOL_RESULT StopScanningForOperators();

        /// <summary>
        /// The operator model is nullable, so a connection may be requested with a phone number
        /// alone.
        /// </summary>
        Task<ConnectionEventArgs> Connect(string phoneNumber, OperatorModel? operatorModel);

        Task<ConnectionEventArgs> ConnectBleRemote(OperatorModel operatorModel);

        public void Disconnect();
        /// <summary>
        /// The timeout defaults to 500 when omitted, and the reply comes back as raw bytes.
        /// </summary>
        public Task<byte[]> SendActivationPacket(OperatorModel operatorModel, byte[] packet, int timeoutMs = 500);

        Task<FileReadCompletedEventArgs> ReadFile(LogicalAddressesEnum fileLogicalAddress, int fileSize);


    }
}
