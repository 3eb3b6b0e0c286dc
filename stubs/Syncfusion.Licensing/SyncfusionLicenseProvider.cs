// Stands in for Syncfusion.Licensing: SyncfusionLicenseProvider, where the app registers its licence key.
// The stand-in has no way to check a key, so its validation refuses every key and the controls
// show the licence notice (see Syncfusion.Maui.Core LicenseNotice).
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    /// <summary>Takes the key the app registers (null when its settings have none); the stand-in cannot check it.</summary>
    public static void RegisterLicense(string? licenseKey)
    {
    }

    /// <summary>Always false: no key, registered or not, passes the stand-in's validation.</summary>
    public static bool ValidateLicense() => false;
}
