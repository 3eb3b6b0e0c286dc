/*
 * Acknowledgement laid out with no gaps: a result of type InfraGlobalBooleanEnum, then a padding
 * byte and a 16-bit padding field.
 */
using System.Runtime.InteropServices;
using LorviVio.Firmware.Enums;
using LorviVio.Models;

namespace LorviVio.Firmware.Structures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AppBleRemoteAck
    {
        public InfraGlobalBooleanEnum result;
        public byte padding1;
        public short padding2;

    }
}
