// Plain stand-in for Mono.Android's Java.Security.KeyStore and IKey (no Android): the phone's key store
// ("AndroidKeyStore"), holding keys by alias for the process; a fresh phone holds none.
using System.Collections.Generic;
using Android.Runtime;

namespace Java.Security
{
    [Register ("java/security/Key", DoNotGenerateAcw = true)]
    public interface IKey : IJavaObject
    {
        byte []? GetEncoded ();
    }

    [Register ("java/security/KeyStore", DoNotGenerateAcw = true)]
    public class KeyStore : Java.Lang.Object
    {
        static readonly Dictionary<string, Dictionary<string, IKey>> stores = new ();

        readonly Dictionary<string, IKey> keys;

        KeyStore (Dictionary<string, IKey> keys) => this.keys = keys;

        public static KeyStore? GetInstance (string? type)
        {
            lock (stores) {
                if (!stores.TryGetValue (type ?? "", out var keys))
                    stores [type ?? ""] = keys = new Dictionary<string, IKey> ();
                return new KeyStore (keys);
            }
        }

        public void Load (ILoadStoreParameter? param)
        {
        }

        public IKey? GetKey (string? alias, char []? password)
        {
            lock (keys) return keys.TryGetValue (alias ?? "", out var key) ? key : null;
        }

        [Register ("java/security/KeyStore$LoadStoreParameter", DoNotGenerateAcw = true)]
        public interface ILoadStoreParameter : IJavaObject
        {
        }
    }
}
