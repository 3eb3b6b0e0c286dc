using LorviVio.Constants;
using LorviVio.Enums;

namespace LorviVio.Utilities;

/// <summary>
/// Alpha builds are compiled with the ALPHA symbol; every other build is a production build.
/// </summary>
public static class AppBuildTypeHelper
{
    public static AppBuildTypeEnum GetEnum()
    {
#if ALPHA
        return AppBuildTypeEnum.Alpha;
#else
        return AppBuildTypeEnum.Production;
#endif
    }

    /// <summary>
    /// The app's Google Play page.
    /// </summary>
    public static string GetAppStoreUrl() =>
        $"https://play.google.com/store/apps/details?id={AppInfoConstants.AppBundleId}";
}
