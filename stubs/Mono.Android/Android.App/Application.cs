// Plain stand-in for Mono.Android's Android.App.Application (no Android): the app's process-wide context.
// The host creates the app's Application subclass and calls OnCreate; until then Context is a plain one.
// The package name is the one the app is installed under, which the host may set.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    [Register ("android/app/Application", DoNotGenerateAcw = true)]
    public class Application : ContextWrapper
    {
        static Context? context;

        public Application ()
        {
            context ??= this;
        }

        protected Application (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
            // The host creates the app's Application itself, with no Java object behind it yet.
            if (Handle == IntPtr.Zero)
                SetHandle (JNIEnv.NewHandle (), JniHandleOwnership.TransferLocalRef);
            context = this;
        }

        public static Context Context => context ??= new Application ();

        public static string? InstalledPackageName { get; set; } = System.Reflection.Assembly.GetEntryAssembly ()?.GetName ().Name?.ToLowerInvariant ();

        public virtual void OnCreate ()
        {
            context = this;
        }
    }
}
