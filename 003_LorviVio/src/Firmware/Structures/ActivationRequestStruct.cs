/*
 * Packed 8-byte activation request: a version byte, a padding byte, a 16-bit id and a 32-bit key.
 */
using System.Runtime.InteropServices;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct ActivationRequestStruct
{
    public byte ConfigurationVersion;
    public byte Padding;
    public short ActivationId;
    public uint SessionKey;
}
