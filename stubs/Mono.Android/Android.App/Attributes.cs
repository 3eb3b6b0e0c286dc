// Plain stand-ins for Mono.Android's manifest attributes (no Android): on Android the build writes them into
// AndroidManifest.xml; here they describe the app's components (Java.Lang.Class reads the Name).
using System;
using Android.Content.PM;

namespace Android.App
{
    [AttributeUsage (AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool AllowBackup { get; set; }
    }

    [AttributeUsage (AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Name { get; set; }
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool ResizeableActivity { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage (AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string? Name { get; set; }
        public bool Exported { get; set; }
        public ForegroundService ForegroundServiceType { get; set; }
    }

    [AttributeUsage (AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string? Name { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute (string [] actions)
        {
            Actions = actions;
        }

        public string [] Actions { get; }
        public string []? Categories { get; set; }
    }

    [AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute (string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string? Value { get; set; }
        public string? Resource { get; set; }
    }
}
