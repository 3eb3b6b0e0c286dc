// Plain stand-in for Mono.Android's Android.OS.PowerManager (no Android): which apps the phone's battery
// optimisation leaves alone; none until the user exempts one.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/PowerManager", DoNotGenerateAcw = true)]
    public sealed class PowerManager : Java.Lang.Object
    {
        public ISet<string> IgnoringBatteryOptimizations { get; } = new HashSet<string> ();

        public bool IsIgnoringBatteryOptimizations (string? packageName)
        {
            lock (IgnoringBatteryOptimizations) return IgnoringBatteryOptimizations.Contains (packageName ?? "");
        }
    }
}
