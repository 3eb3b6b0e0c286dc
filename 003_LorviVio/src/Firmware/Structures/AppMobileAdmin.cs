/*
 * Packed 48-byte admin record: a 16-bit flags word and a 16-bit padding word, then 12- and 32-byte
 * arrays marshalled inline at fixed length (2+2+12+32).
 */
using System.Runtime.InteropServices;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack=1)]
public struct AppMobileAdmin
{
    public ushort flags;
    public ushort padding;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public byte[] phoneNumber;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] name;
}
