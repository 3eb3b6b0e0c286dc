// Plain stand-in for Mono.Android's Android.OS.Bundle (no Android): typed values by key, in managed memory.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    [Register ("android/os/Bundle", DoNotGenerateAcw = true)]
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object?> values = new ();

        public bool ContainsKey (string? key)
        {
            // A null key is kept under the empty string, so null and "" are one entry here, while
            // Android's Bundle keeps them apart.
            lock (values) return values.ContainsKey (key ?? "");
        }

        T? Get<T> (string? key)
        {
            lock (values) return values.TryGetValue (key ?? "", out var value) && value is T typed ? typed : default;
        }

        void Put (string? key, object? value)
        {
            lock (values) values [key ?? ""] = value;
        }

        public int GetInt (string? key) => Get<int> (key);
        public int []? GetIntArray (string? key) => Get<int []> (key);
        public string? GetString (string? key) => Get<string> (key);

        public void PutInt (string? key, int value) => Put (key, value);
        public void PutIntArray (string? key, int []? value) => Put (key, value);
        public void PutString (string? key, string? value) => Put (key, value);

        public void PutAll (Bundle bundle)
        {
            lock (bundle.values)
                foreach (var pair in bundle.values)
                    Put (pair.Key, pair.Value);
        }
    }
}
