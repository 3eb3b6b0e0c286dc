/*
 * Packed 8-byte user record with 16-bit bitmask, counter and flags fields around a version byte
 * and a pad byte.
 */
using System;
using System.Runtime.InteropServices;

namespace LorviVio.Firmware.Structures;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct AppPhoneUserRemote
{
    public ushort activationBitmask;
    public ushort activationCounter;
    public byte configurationVersion;
    public byte pad1;
    public ushort flags;
}

/// <summary>
/// Uses the same member names as AppMobileUserRemoteFlag but different bits (0x08 and 0x10), so the
/// two enums cannot be swapped.
/// </summary>
[Flags]
public enum AppPhoneUserRemoteFlag : byte
{
    AppPhoneAllowedToViewAdminsFlag = 0x08,
    AppPhoneAllowedToShareAccessFlag = 0x10
}
