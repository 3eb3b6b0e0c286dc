using LorviVio.Enums;

namespace LorviVio.Utilities;

/// <summary>
/// Which phone the app runs on. Android phones made by Huawei have no Google services, so they use
/// AppGallery, Huawei push and no Google sign-in.
/// </summary>
public static class PlatformHardware
{
    public static PlatformHardwareEnum GetPlatformHardware()
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS) return PlatformHardwareEnum.Ios;
        if (DeviceInfo.Platform != DevicePlatform.Android) return PlatformHardwareEnum.Unknown;
        return DeviceInfo.Manufacturer?.Equals("HUAWEI", StringComparison.OrdinalIgnoreCase) == true
            ? PlatformHardwareEnum.HuaweiAndroid
            : PlatformHardwareEnum.GoogleAndroid;
    }

    public static bool IsIos() => GetPlatformHardware() == PlatformHardwareEnum.Ios;

    public static bool IsAndroid() => IsGoogleAndroid() || IsHuaweiAndroid();

    public static bool IsGoogleAndroid() => GetPlatformHardware() == PlatformHardwareEnum.GoogleAndroid;

    public static bool IsHuaweiAndroid() => GetPlatformHardware() == PlatformHardwareEnum.HuaweiAndroid;
}
