// Plain stand-in for MAUI's Android-only lifecycle events (Microsoft.Maui.LifecycleEvents: AndroidLifecycle,
// IAndroidLifecycleBuilder, AddAndroid, OnCreate), no Android: handlers are kept by ILifecycleBuilder under
// the event's name, for MauiAppCompatActivity to fire.
using System;
using Android.App;
using Android.OS;

namespace Microsoft.Maui.LifecycleEvents
{
    /// <summary>
    /// Only OnCreate is declared here, while MAUI's AndroidLifecycle also has delegates for the
    /// other activity events, such as OnStart, OnResume and OnBackPressed.
    /// </summary>
    public static class AndroidLifecycle
    {
        public delegate void OnCreate (Activity activity, Bundle? savedInstanceState);
    }

    public interface IAndroidLifecycleBuilder : ILifecycleBuilder
    {
    }

    public static class AndroidLifecycleExtensions
    {
        public static ILifecycleBuilder AddAndroid (this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
        {
            configureDelegate (new AndroidLifecycleBuilder (builder));
            return builder;
        }

        sealed class AndroidLifecycleBuilder : IAndroidLifecycleBuilder
        {
            readonly ILifecycleBuilder builder;

            public AndroidLifecycleBuilder (ILifecycleBuilder builder) => this.builder = builder;

            public void AddEvent<TDelegate> (string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent (eventName, action);
        }
    }

    public static class AndroidLifecycleBuilderExtensions
    {
        public static IAndroidLifecycleBuilder OnCreate (this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del)
        {
            lifecycle.AddEvent (nameof (AndroidLifecycle.OnCreate), del);
            return lifecycle;
        }
    }
}
