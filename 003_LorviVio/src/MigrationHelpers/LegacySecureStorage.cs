/*
 * Reads and deletes values kept in the preferences file named after the package plus
 * .xamarinessentials. Each value there is a Base64 string of encrypted bytes, which is decrypted
 * through AndroidKeyStore under that same alias.
 */
using Android.Content;
using Android.Security.Keystore;
using Java.Security;
using Java.Security.Spec;
using Javax.Crypto;
using Javax.Crypto.Spec;

namespace MigrationHelpers
{
    public class LegacySecureStorage
    {
        public static Task<string> GetAsync(string key)
        {
            // Blank or whitespace keys throw. A key with no stored value returns an empty string
            // without touching the keystore.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            string value = string.Empty;
            object locker = new object();
            var valueString = Microsoft.Maui.Storage.Preferences.Get(key, null, Alias);
            if (!string.IsNullOrEmpty(valueString))
            {
                var encryptedValue = Convert.FromBase64String(valueString);
                lock (locker)
                {
                    var decryptor = new AndroidKeyStore(Platform.AppContext, Alias, false);
                    value = decryptor.Decrypt(encryptedValue);
                }
            }
            return Task.FromResult(value);
        }

        public static bool Remove(string key)
        {
            Microsoft.Maui.Storage.Preferences.Remove(key, Alias);
            // Always reports true; the result does not say whether the key existed.
            return true;
        }

        public static void RemoveAll()
        {
            Microsoft.Maui.Storage.Preferences.Clear(Alias);
        }

        internal static readonly string Alias = $"{AppInfo.PackageName}.xamarinessentials";
    }
}
