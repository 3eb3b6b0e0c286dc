/*
 * Packed 4-byte activation response: a version byte, a result byte and a 16-bit padding field.
 */
using System.Runtime.InteropServices;
using LorviVio.Firmware.Enums;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ActivationResponseStruct
{
    public byte ConfigurationVersion;
    public byte ActivationResponse;
    public short Padding;
}
