/*
 * Packed 520-byte admin profile. It holds two 16-bit words followed by eight fixed-length byte
 * arrays of 12, 18, 101, 51, 16, 16, 151 and 151 bytes.
 */
using System.Runtime.InteropServices;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AppPhoneAdmin
{
    public ushort flags;
    public ushort padding;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public byte[] phoneNumber;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
    public byte[] lastConnected;
    /// <summary>
    /// Odd sizes such as 101 and 151 leave later fields at unaligned offsets. Pack = 1 keeps them
    /// gap-free: phoneNumber starts at 4 and lastConnected at 16, so name begins at 34 and
    /// companyName at 135.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 101)]
    public byte[] name;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 51)]
    public byte[] companyName;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] phoneNumber1;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] phoneNumber2;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 151)]
    public byte[] email;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 151)]
    public byte[] website;
}
