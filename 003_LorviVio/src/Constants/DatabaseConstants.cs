/*
 * Database file names: a V1 name, a V1 relative path for Android, and a V2 name.
 */
namespace LorviVio.Constants
{
    internal class DatabaseConstants
    {
        public const string DatabaseFileV1 = "BleRemote.db3";
        public const string DatabaseFileV1Android = ".local/share/BleRemote.db3";
        public const string DatabaseFileV2 = "DatabaseV2.db3";
    }
}
