// Plain stand-in for Mono.Android's Android.Content.ISharedPreferences and its editor (no Android): a
// named key/value file of the app, kept in memory for the process.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/SharedPreferences", DoNotGenerateAcw = true)]
    public interface ISharedPreferences : IJavaObject
    {
        ISharedPreferencesEditor? Edit ();
    }

    [Register ("android/content/SharedPreferences$Editor", DoNotGenerateAcw = true)]
    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor? Clear ();

        bool Commit ();
    }

    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        internal readonly Dictionary<string, object?> Values = new ();

        public ISharedPreferencesEditor? Edit () => new Editor (this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            bool clear;

            public Editor (SharedPreferences owner) => this.owner = owner;

            public ISharedPreferencesEditor? Clear ()
            {
                clear = true;
                return this;
            }

            public bool Commit ()
            {
                lock (owner.Values)
                    if (clear)
                        owner.Values.Clear ();
                // Commit applies only a pending Clear and always returns true; nothing reaches
                // storage, unlike Android, which writes the preferences file.
                return true;
            }
        }
    }
}
