// Plain stand-ins for Xamarin.AndroidX.Activity's OnBackPressedCallback, OnBackPressedDispatcher and
// ComponentActivity (no Android): a back press goes to the last added enabled callback, else to the
// activity's own OnBackPressed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using AndroidX.Lifecycle;

namespace AndroidX.Activity
{
    [Register ("androidx/activity/OnBackPressedCallback", DoNotGenerateAcw = true)]
    public abstract class OnBackPressedCallback : Java.Lang.Object
    {
        protected OnBackPressedCallback (bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; set; }

        public abstract void HandleOnBackPressed ();
    }

    [Register ("androidx/activity/OnBackPressedDispatcher", DoNotGenerateAcw = true)]
    public sealed class OnBackPressedDispatcher : Java.Lang.Object
    {
        readonly List<OnBackPressedCallback> callbacks = new ();

        /// <summary>
        /// The owner is ignored here, so the callback stays active in any lifecycle state; AndroidX
        /// delivers presses to it only while the owner is started and removes it when the owner is
        /// destroyed.
        /// </summary>
        public void AddCallback (ILifecycleOwner owner, OnBackPressedCallback onBackPressedCallback)
        {
            lock (callbacks) callbacks.Add (onBackPressedCallback);
        }

        public bool HasEnabledCallbacks
        {
            get { lock (callbacks) return callbacks.Any (c => c.Enabled); }
        }

        public void OnBackPressed ()
        {
            OnBackPressedCallback? callback;
            lock (callbacks) callback = callbacks.LastOrDefault (c => c.Enabled);
            callback?.HandleOnBackPressed ();
        }
    }

    [Register ("androidx/activity/ComponentActivity", DoNotGenerateAcw = true)]
    public class ComponentActivity : Android.App.Activity, ILifecycleOwner
    {
        public ComponentActivity ()
        {
        }

        protected ComponentActivity (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public OnBackPressedDispatcher OnBackPressedDispatcher { get; } = new ();

        [Obsolete ("deprecated")]
        public override void OnBackPressed ()
        {
            if (OnBackPressedDispatcher.HasEnabledCallbacks)
                OnBackPressedDispatcher.OnBackPressed ();
            else
                base.OnBackPressed ();
        }
    }
}
