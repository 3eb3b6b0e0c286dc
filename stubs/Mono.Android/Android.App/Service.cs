// Plain stand-in for Mono.Android's Android.App.Service (no Android): a service of this app runs as on
// Android, one instance per class: created and OnCreate'd on its first start, then handed each start
// intent through OnStartCommand until it stops itself. Going to the foreground is recorded.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Java.Interop;

namespace Android.App
{
    [Register ("android/app/Service", DoNotGenerateAcw = true)]
    public abstract class Service : ContextWrapper
    {
        static readonly Dictionary<Type, Service> running = new ();
        static int lastStartId;

        protected Service ()
        {
        }

        protected Service (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        internal static ComponentName? Run (Intent? intent)
        {
            if (intent?.Component?.Type is not Type type)
                return null;
            Service? service;
            lock (running) {
                if (!running.TryGetValue (type, out service)) {
                    service = (Service) Activator.CreateInstance (type)!;
                    running [type] = service;
                    service.OnCreate ();
                }
            }
            // Flags are always 0 and the result is ignored, whereas Android uses the returned
            // value to decide whether to restart the service.
            service.OnStartCommand (intent, 0, System.Threading.Interlocked.Increment (ref lastStartId));
            return intent.Component;
        }

        public virtual void OnCreate ()
        {
        }

        public virtual void OnDestroy ()
        {
        }

        public virtual StartCommandResult OnStartCommand (Intent? intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder? OnBind (Intent? intent);

        public void StartForeground (int id, Notification? notification)
        {
            JavaCalls.Record ("android/app/Service", "startForeground.(ILandroid/app/Notification;)V", this, id, notification);
        }

        public void StartForeground (int id, Notification notification, [GeneratedEnum] ForegroundService foregroundServiceType)
        {
            JavaCalls.Record ("android/app/Service", "startForeground.(ILandroid/app/Notification;I)V", this, id, notification, (int) foregroundServiceType);
        }

        public void StopSelf ()
        {
            JavaCalls.Record ("android/app/Service", "stopSelf.()V", this);
            lock (running)
                if (!running.Remove (GetType ()))
                    return;
            // OnDestroy runs at once inside StopSelf on the caller's thread, whereas Android calls
            // onDestroy later on the main thread.
            OnDestroy ();
        }
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1,
    }

    [Flags]
    public enum StartCommandFlags
    {
        Redelivery = 1,
        Retry = 2,
    }
}
