// Plain stand-in for Mono.Android's Android.Content.PM.PackageManager and the manifest enums (no Android):
// the installed app's own launch intent, read from its [Activity(MainLauncher = true)] activity.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Runtime;

namespace Android.Content.PM
{
    [Register ("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
    public class PackageManager : Java.Lang.Object
    {
        readonly Context context;

        internal PackageManager (Context context) => this.context = context;

        public Intent? GetLaunchIntentForPackage (string packageName)
        {
            if (packageName != context.PackageName)
                return null;
            var launcher = AppDomain.CurrentDomain.GetAssemblies ().Where (a => !a.IsDynamic)
                .SelectMany (a => { try { return a.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.OfType<Type> ().ToArray (); } })
                .FirstOrDefault (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true);
            if (launcher == null)
                return null;
            // The intent gets no LAUNCHER category, unlike Android's; any other package name gives
            // null here.
            var intent = new Intent (Intent.ActionMain) { Component = new ComponentName (context, launcher) };
            return intent.AddFlags (ActivityFlags.NewTask);
        }
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenLayout = 256,
        UiMode = 512,
        ScreenSize = 1024,
        SmallestScreenSize = 2048,
        Density = 4096,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public enum LaunchMode
    {
        SingleInstance = 3,
    }

    [Flags]
    public enum ForegroundService
    {
        TypeShortService = 2048,
    }
}
