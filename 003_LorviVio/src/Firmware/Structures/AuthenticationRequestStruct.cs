/*
 * Packed 12-byte request made of three consecutive 32-bit words: Lower, Mid, then Upper.
 */
using System.Runtime.InteropServices;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct AuthenticationRequestStruct
{
    public uint Lower;
    public uint Mid;
    public uint Upper;
}
