// Stands in for Syncfusion.Maui.Core's licence validation: every control checks the licence when it is
// created; the check always refuses (Syncfusion.Licensing), so the notice is set once (IsShown) and stays on
// the screen (a host shows Text on top), while the controls go on working.
using Syncfusion.Licensing;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Core")]

namespace Syncfusion.Maui.Core;

public static class LicenseNotice
{
    public const string Text = "This application was built using Syncfusion controls without a valid license key. " +
                               "A valid license key must be registered to remove this license validation message.";

    /// <summary>True once a control found no valid licence; the notice then stays shown.</summary>
    public static bool IsShown { get; private set; }

    /// <summary>Called by each control when it is created.</summary>
    public static void Validate()
    {
        if (IsShown || SyncfusionLicenseProvider.ValidateLicense())
            return;
        IsShown = true;
    }
}
