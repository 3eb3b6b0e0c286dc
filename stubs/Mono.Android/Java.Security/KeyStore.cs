// Plain stand-in for Mono.Android's Java.Security.KeyStore and IKey (no Android): the phone's key stores
// ("AndroidKeyStore"), holding secret keys by alias in the file DataFile names (the host sets the phone folder's
// keystore.json: {"AndroidKeyStore": {"ALIAS": "the key's bytes in base64"}}); a phone without it holds none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.Runtime;
using Javax.Crypto;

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
        /// <summary>The phone's keystore.json (set by the host).</summary>
        public static string? DataFile { get; set; }

        readonly string type;
        Dictionary<string, string> keys = new ();

        KeyStore (string type) => this.type = type;

        public static KeyStore? GetInstance (string? type) => new KeyStore (type ?? "");

        public void Load (ILoadStoreParameter? param)
        {
            if (DataFile != null && File.Exists (DataFile) &&
                    JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>> (File.ReadAllText (DataFile))!.TryGetValue (type, out var found))
                keys = found;
        }

        public IKey? GetKey (string? alias, char []? password) =>
            keys.TryGetValue (alias ?? "", out var key) ? new SecretKey (Convert.FromBase64String (key)) : null;

        sealed class SecretKey (byte [] encoded) : Java.Lang.Object, ISecretKey
        {
            public byte []? GetEncoded () => encoded;
        }

        [Register ("java/security/KeyStore$LoadStoreParameter", DoNotGenerateAcw = true)]
        public interface ILoadStoreParameter : IJavaObject
        {
        }
    }
}
