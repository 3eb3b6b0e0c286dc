// Plain stand-in for Mono.Android's Android.Views.View, ViewStates and Window (no Android): a native view
// of the plain host with an id, child views found by id, a background tint and focus; clearing focus is
// recorded.
using System.Collections.Generic;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Java.Interop;

namespace Android.Views
{
    [Register ("android/view/View", DoNotGenerateAcw = true)]
    public class View : Java.Lang.Object
    {
        public int Id { get; set; }

        public IList<View> Children { get; } = new List<View> ();

        public virtual ColorStateList? BackgroundTintList { get; set; }

        public IBinder? WindowToken { get; } = new Binder ();

        public View? FindViewById (int id)
        {
            if (Id == id)
                return this;
            foreach (var child in Children)
                if (child.FindViewById (id) is View found)
                    return found;
            return null;
        }

        public virtual void ClearFocus ()
        {
            JavaCalls.Record ("android/view/View", "clearFocus.()V", this);
        }
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Register ("android/view/Window", DoNotGenerateAcw = true)]
    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new View ();
    }
}
