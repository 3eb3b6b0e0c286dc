// Plain stand-in for Mono.Android's Android.Views.View and ViewStates (no Android): a native view of the
// plain host with an id, child views found by id and a background tint.
using System.Collections.Generic;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/View", DoNotGenerateAcw = true)]
    public class View : Java.Lang.Object
    {
        public int Id { get; set; }

        public IList<View> Children { get; } = new List<View> ();

        public virtual ColorStateList? BackgroundTintList { get; set; }

        public View? FindViewById (int id)
        {
            if (Id == id)
                return this;
            foreach (var child in Children)
                if (child.FindViewById (id) is View found)
                    return found;
            return null;
        }
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }
}
