/*
 * Packed 4-byte header of single-byte fields: algorithm version, key version, packet identifier
 * and a reserved byte.
 */
using System.Runtime.InteropServices;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct SecurityHeaderStruct
{
    public byte EncryptionAlgorithmVersion;
    public byte EncryptionKeyVersion;
    public byte PacketIdentifier;
    public byte Reserverd2;
}
