// Plain stand-in for Mono.Android's Android.Widget.RemoteViews (no Android): a layout and the changes the
// app makes to its views (visibility, text, text size, image, tap intent, padding, margin), kept per view
// id in the order made, for the home screen (AppWidgetManager) to apply.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/RemoteViews", DoNotGenerateAcw = true)]
    public class RemoteViews : Java.Lang.Object
    {
        readonly List<(int ViewId, Action<ViewState> Apply)> changes = new ();

        public RemoteViews (string? packageName, int layoutId)
        {
            Package = packageName;
            LayoutId = layoutId;
        }

        public string? Package { get; }

        public int LayoutId { get; }

        /// <summary>What a view of the layout shows once the changes are applied; unset fields keep the layout's own.</summary>
        public sealed class ViewState
        {
            public ViewStates? Visibility { get; set; }
            public string? Text { get; set; }
            public float? TextSize { get; set; }
            public int? ImageResource { get; set; }
            public PendingIntent? OnClick { get; set; }
            public (int Left, int Top, int Right, int Bottom)? Padding { get; set; }
            public float? Margin { get; set; }
        }

        void Add (int viewId, Action<ViewState> apply)
        {
            lock (changes) changes.Add ((viewId, apply));
        }

        /// <summary>Applies these changes to the states of the views, by id.</summary>
        public void ApplyTo (IDictionary<int, ViewState> views)
        {
            lock (changes)
                foreach (var (viewId, apply) in changes) {
                    if (!views.TryGetValue (viewId, out var state))
                        views [viewId] = state = new ViewState ();
                    apply (state);
                }
        }

        public void SetViewVisibility (int viewId, [GeneratedEnum] ViewStates visibility) => Add (viewId, v => v.Visibility = visibility);

        public void SetTextViewText (int viewId, string? text) => Add (viewId, v => v.Text = text);

        public void SetTextViewTextSize (int viewId, int units, float size) => Add (viewId, v => v.TextSize = size);

        public void SetImageViewResource (int viewId, int srcId) => Add (viewId, v => v.ImageResource = srcId);

        public void SetOnClickPendingIntent (int viewId, PendingIntent? pendingIntent) => Add (viewId, v => v.OnClick = pendingIntent);

        public void SetViewPadding (int viewId, int left, int top, int right, int bottom) => Add (viewId, v => v.Padding = (left, top, right, bottom));

        public void SetViewLayoutMargin (int viewId, int type, float value, int units) => Add (viewId, v => v.Margin = value);
    }
}
