/*
 * Packed 28-byte user record (12+2+1+1+12) with a name array and a phone number array inline, plus
 * a byte-backed flag enum.
 */
using System;
using System.Runtime.InteropServices;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AppMobileUserRemote
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public byte[] name;
    public ushort activationBitmask;
    public byte configVersion;
    public byte flags;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
    public byte[] phoneNumber;
}

/// <summary>
/// Only bits 6 and 7 (0x40 and 0x80) are named here. The six lower bits have no members.
/// </summary>
[Flags]
public enum AppMobileUserRemoteFlag : byte
{
    AppPhoneAllowedToShareAccessFlag = 0x40,
    AppPhoneAllowedToViewAdminsFlag = 0x80
}
