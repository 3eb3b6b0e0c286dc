/*
 * Internal settings helpers: check and request battery optimisation, test for Android 12 or later,
 * and open the location, app detail and Wi-Fi settings.
 */
using Prism.Events;

namespace LorviVio.Interfaces;

interface IPermissionService
{
    bool CheckBatteryOptimizationPermission();

    bool RequestBatteryOptimizationPermission(bool onStart = false);

    bool IsAboveOrEqualToAndroid12();

    void ShowLocationSettings();
    
    void ShowAppDetailSettings();

    void ShowWifiSettings();
}
