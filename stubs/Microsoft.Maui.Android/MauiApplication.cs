// Plain stand-in for MAUI's Android-only Microsoft.Maui.MauiApplication (no Android): the app's Android
// Application. Once created it is the platform application; OnCreate builds the MAUI app through
// CreateMauiApp, whose services and IApplication the activity then uses.
using System;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication (IntPtr handle, JniHandleOwnership ownership) : base (handle, ownership)
        {
            IPlatformApplication.Current = this;
        }

        public IServiceProvider Services { get; protected set; } = null!;

        public IApplication Application { get; protected set; } = null!;

        protected abstract MauiApp CreateMauiApp ();

        public override void OnCreate ()
        {
            base.OnCreate ();
            var mauiApp = CreateMauiApp ();
            Services = mauiApp.Services;
            Application = Services.GetRequiredService<IApplication> ();
        }
    }
}
