// Plain stand-in for Mono.Android's Android.Content.Context (no Android): the app's context on a plain
// host. System services are process-wide managers; permissions are the person's answers, which the host keeps
// and asks for; starting an activity, a service or a broadcast is recorded, and a service or receiver of
// this app is created and run the way Android would run it.
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Runtime;
using Java.Interop;

namespace Android.Content
{
    [Register ("android/content/Context", DoNotGenerateAcw = true)]
    public abstract class Context : Java.Lang.Object
    {
        public const string AudioService = "audio";
        public const string BluetoothService = "bluetooth";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string PowerService = "power";

        static readonly Dictionary<string, Func<Java.Lang.Object>> serviceFactories = new () {
            [AudioService] = () => new Android.Media.AudioManager (),
            [BluetoothService] = () => new Android.Bluetooth.BluetoothManager (),
            [InputMethodService] = () => new Android.Views.InputMethods.InputMethodManager (),
            [NotificationService] = () => new Android.App.NotificationManager (),
            [PowerService] = () => new Android.OS.PowerManager (),
        };
        static readonly Dictionary<string, Java.Lang.Object> services = new ();
        static readonly Dictionary<string, ISharedPreferences> preferences = new ();

        /// <summary>The phone's permissions (set by the host, which keeps the person's answers): whether one is granted,
        /// and the prompt that asks the person for those of a request not granted yet.</summary>
        public static Func<string, bool>? PermissionGranted { get; set; }
        public static Func<IList<string>, System.Threading.Tasks.Task>? PermissionPrompt { get; set; }

        protected Context ()
        {
        }

        protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public virtual string? PackageName => Android.App.Application.InstalledPackageName;

        public virtual PackageManager? PackageManager => new PackageManager (this);

        public virtual Context? ApplicationContext => Android.App.Application.Context;

        public virtual Java.Lang.Object? GetSystemService (string name)
        {
            lock (services) {
                if (!services.TryGetValue (name, out var service) && serviceFactories.TryGetValue (name, out var create))
                    services [name] = service = create ();
                return service;
            }
        }

        public virtual Permission CheckSelfPermission (string permission) =>
            PermissionGranted?.Invoke (permission) == true ? Permission.Granted : Permission.Denied;

        public virtual ISharedPreferences? GetSharedPreferences (string? name, FileCreationMode mode)
        {
            lock (preferences) {
                if (!preferences.TryGetValue (name ?? "", out var store))
                    preferences [name ?? ""] = store = new SharedPreferences ();
                return store;
            }
        }

        public virtual void StartActivity (Intent? intent)
        {
            JavaCalls.Record ("android/content/Context", "startActivity.(Landroid/content/Intent;)V", this, intent);
        }

        public virtual ComponentName? StartService (Intent? service)
        {
            JavaCalls.Record ("android/content/Context", "startService.(Landroid/content/Intent;)Landroid/content/ComponentName;", this, service);
            return Android.App.Service.Run (service);
        }

        public virtual ComponentName? StartForegroundService (Intent? service)
        {
            JavaCalls.Record ("android/content/Context", "startForegroundService.(Landroid/content/Intent;)Landroid/content/ComponentName;", this, service);
            return Android.App.Service.Run (service);
        }

        public virtual void SendBroadcast (Intent? intent)
        {
            JavaCalls.Record ("android/content/Context", "sendBroadcast.(Landroid/content/Intent;)V", this, intent);
            if (intent?.Component?.Type is Type type && Activator.CreateInstance (type) is BroadcastReceiver receiver)
                receiver.OnReceive (this, intent);
        }
    }

    [Register ("android/content/ContextWrapper", DoNotGenerateAcw = true)]
    public class ContextWrapper : Context
    {
        public ContextWrapper ()
        {
        }

        protected ContextWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }
    }

    public enum FileCreationMode
    {
        Private = 0,
    }
}
