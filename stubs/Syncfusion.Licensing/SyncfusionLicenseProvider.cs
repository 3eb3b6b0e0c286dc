// Stands in for Syncfusion.Licensing: SyncfusionLicenseProvider, where the app registers its licence key.
// The stand-in has no way to check a key, so its validation refuses every key and the controls
// show the licence notice (see Syncfusion.Maui.Core LicenseNotice).
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    static string? _licenseKey;

    /// <summary>Keeps the key the app registers (null when its settings have none).</summary>
    public static void RegisterLicense(string? licenseKey) => _licenseKey = licenseKey;

    /// <summary>The key last registered, as given.</summary>
    public static string? RegisteredKey => _licenseKey;

    /// <summary>Always false: no key, registered or not, passes the stand-in's validation.</summary>
    public static bool ValidateLicense() => false;
}
