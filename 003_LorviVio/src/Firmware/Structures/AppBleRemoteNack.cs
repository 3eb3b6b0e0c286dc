/*
 * Packed 4-byte negative acknowledgement: a packet identifier byte, a padding byte and a 16-bit
 * padding field.
 */
using System.Runtime.InteropServices;

namespace LorviVio.Firmware.Structures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AppBleRemoteNack
    {
        public byte PacketIdentifier;
        public byte padding1;
        public short Padding2;

    }
}
