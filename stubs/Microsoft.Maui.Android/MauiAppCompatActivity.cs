// Plain stand-in for MAUI's Android-only Microsoft.Maui.MauiAppCompatActivity (no Android): on OnCreate it
// becomes the current activity, fires the OnCreate handlers registered with AddAndroid, and creates the
// app's window from the platform application (IApplication.CreateWindow), as MAUI's activity does.
using Android.OS;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
    public class MauiAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        protected override void OnCreate (Bundle? savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            PlatformAndroid.Current = this;
            var platformApplication = IPlatformApplication.Current;
            if (platformApplication?.Services is not { } services)
                return;
            services.GetService<ILifecycleEventService> ()?.InvokeEvents<AndroidLifecycle.OnCreate> (nameof (AndroidLifecycle.OnCreate), handler => handler (this, savedInstanceState));
            platformApplication.Application?.CreateWindow (new ActivationState (new MauiContext (services)));
        }
    }
}
