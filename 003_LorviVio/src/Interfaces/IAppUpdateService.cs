/*
 * Update contract: fetch version info, test it for required and latest updates, cache the required
 * version and check that cache, and download an update with optional float progress.
 */
using LorviVio.Models.Api.AppUpdates;
using System;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

/// <summary>
/// Has no access modifier, so it is internal to its assembly.
/// </summary>
interface IAppUpdateService
{
    Task<GetAppVersionResponseApiModel> GetAppVersions();

    Task DownloadUpdate(IProgress<float> downloadProgressReference = null, bool isRequiredUpdate = false);
    bool IsRequiredUpdateAvailable(GetAppVersionResponseApiModel appVersionInfo);
    bool IsLatestUpdateAvailable(GetAppVersionResponseApiModel appVersionInfo);
    void SetRequiredUpdateVersionCache(GetAppVersionResponseApiModel appVersionInfo);
    bool IsCachedRequiredUpdateAvailable();
    string GetCurrentVersion();
    string GetRequiredCachedVersion();
    Task<bool> CheckAppUpdates();
}
