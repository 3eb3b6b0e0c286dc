/*
 * Packed 8-byte authentication reply: a result byte and three padding bytes, then a 32-bit session
 * key at offset 4.
 */
using System.Runtime.InteropServices;
using LorviVio.Firmware.Enums;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AuthenticationResponseStruct
{
    public byte AuthenticationResponse;
    public byte Padding1;
    public short Padding2;
    public uint SessionKey;
}
