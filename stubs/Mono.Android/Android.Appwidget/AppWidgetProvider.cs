// Plain stand-in for Mono.Android's Android.Appwidget.AppWidgetProvider (no Android): a receiver that turns
// the home screen's broadcasts into calls: an update with widget ids into OnUpdate.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Appwidget
{
    [Register ("android/appwidget/AppWidgetProvider", DoNotGenerateAcw = true)]
    public class AppWidgetProvider : BroadcastReceiver
    {
        public AppWidgetProvider ()
        {
        }

        protected AppWidgetProvider (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
        {
        }

        public override void OnReceive (Context? context, Intent? intent)
        {
            var extras = intent?.Extras;
            var manager = AppWidgetManager.GetInstance (context);
            // Only update broadcasts reach a callback in this stub; Android's AppWidgetProvider
            // also dispatches deleted, enabled, disabled and options-changed broadcasts.
            if (intent?.Action == AppWidgetManager.ActionAppwidgetUpdate && extras?.GetIntArray (AppWidgetManager.ExtraAppwidgetIds) is int [] ids)
                OnUpdate (context, manager, ids);
        }

        public virtual void OnUpdate (Context? context, AppWidgetManager? appWidgetManager, int []? appWidgetIds)
        {
        }

        public virtual void OnAppWidgetOptionsChanged (Context? context, AppWidgetManager? appWidgetManager, int appWidgetId, Bundle? newOptions)
        {
        }
    }
}
