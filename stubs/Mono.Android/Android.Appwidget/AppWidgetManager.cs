// Plain stand-in for Mono.Android's Android.Appwidget.AppWidgetManager (no Android): the phone's home
// screen. It keeps the widgets placed on it (id, provider, size options) and what each shows: the layout
// and the state of its views after the app's full and partial updates.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace Android.Appwidget
{
    [Register ("android/appwidget/AppWidgetManager", DoNotGenerateAcw = true)]
    public class AppWidgetManager : Java.Lang.Object
    {
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ActionAppwidgetDeleted = "android.appwidget.action.APPWIDGET_DELETED";
        public const string ActionAppwidgetDisabled = "android.appwidget.action.APPWIDGET_DISABLED";
        public const string ActionAppwidgetEnabled = "android.appwidget.action.APPWIDGET_ENABLED";
        public const string ExtraAppwidgetIds = "appWidgetIds";

        static readonly AppWidgetManager instance = new ();

        readonly Dictionary<int, Placed> widgets = new ();

        /// <summary>A widget on the home screen: its provider, size options, and what it shows.</summary>
        public sealed class Placed
        {
            internal Placed (ComponentName provider) => Provider = provider;

            public ComponentName Provider { get; }
            public Bundle Options { get; } = new ();
            public int LayoutId { get; internal set; }
            public Dictionary<int, RemoteViews.ViewState> Views { get; } = new ();
        }

        public static AppWidgetManager GetInstance (Context? context) => instance;

        /// <summary>The widget with this id, as the home screen shows it; null if none is placed.</summary>
        public Placed? GetPlaced (int appWidgetId)
        {
            lock (widgets) return widgets.TryGetValue (appWidgetId, out var placed) ? placed : null;
        }

        public bool BindAppWidgetIdIfAllowed (int appWidgetId, ComponentName? provider)
        {
            lock (widgets) widgets [appWidgetId] = new Placed (provider!);
            return true;
        }

        public int []? GetAppWidgetIds (ComponentName? provider)
        {
            lock (widgets) return widgets.Where (w => w.Value.Provider.Equals (provider)).Select (w => w.Key).ToArray ();
        }

        public Bundle? GetAppWidgetOptions (int appWidgetId) => GetPlaced (appWidgetId)?.Options ?? new Bundle ();

        public void UpdateAppWidget (ComponentName? provider, RemoteViews? views)
        {
            foreach (var id in GetAppWidgetIds (provider)!)
                UpdateAppWidget (id, views);
        }

        public void UpdateAppWidget (int appWidgetId, RemoteViews? views)
        {
            if (GetPlaced (appWidgetId) is not Placed placed || views == null)
                return;
            lock (placed.Views) {
                placed.Views.Clear ();
                placed.LayoutId = views.LayoutId;
                views.ApplyTo (placed.Views);
            }
        }

        public void PartiallyUpdateAppWidget (int appWidgetId, RemoteViews? views)
        {
            if (GetPlaced (appWidgetId) is not Placed placed || views == null)
                return;
            lock (placed.Views) views.ApplyTo (placed.Views);
        }
    }
}
