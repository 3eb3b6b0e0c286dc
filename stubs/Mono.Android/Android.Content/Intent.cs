// Plain stand-in for Mono.Android's Android.Content.Intent (no Android): an action, data, flags, the
// target component and the extras, kept in managed memory as the app sets them.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/Intent", DoNotGenerateAcw = true)]
    public class Intent : Java.Lang.Object
    {
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ActionMain = "android.intent.action.MAIN";

        public Intent ()
        {
        }

        public Intent (string? action)
        {
            Action = action;
        }

        public Intent (Context packageContext, Type type)
        {
            Component = new ComponentName (packageContext, type);
        }

        public string? Action { get; set; }

        public Android.Net.Uri? Data { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public ComponentName? Component { get; set; }

        /// <summary>
        /// Returns the intent's own bundle, so editing it edits the intent; Android's getExtras
        /// returns a copy.
        /// </summary>
        public Bundle? Extras { get; private set; }

        public Intent SetAction (string? action)
        {
            Action = action;
            return this;
        }

        public Intent SetData (Android.Net.Uri? data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags (ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags (ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra (string? name, string? value)
        {
            (Extras ??= new Bundle ()).PutString (name, value);
            return this;
        }

        public Intent PutExtra (string? name, int[]? value)
        {
            (Extras ??= new Bundle ()).PutIntArray (name, value);
            return this;
        }

        public Intent PutExtras (Bundle? extras)
        {
            if (extras != null)
                (Extras ??= new Bundle ()).PutAll (extras);
            return this;
        }

        public bool HasExtra (string? name) => Extras?.ContainsKey (name) ?? false;

        /// <summary>
        /// Prints the action and class name only, even when they are null; Android leaves out unset
        /// fields and prints cmp with the package.
        /// </summary>
        public override string ToString () => $"Intent {{ act={Action} cmp={Component?.ClassName} }}";
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
    }
}
