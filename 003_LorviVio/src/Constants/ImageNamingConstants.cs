/*
 * Short fragments for image names; the underscore placement marks offline_ as a prefix and
 * _highcont as a suffix.
 */
namespace LorviVio.Constants
{
    public static class ImageNamingConstants
    {
        public const string Gsm = "gsm";
        public const string HighContrast = "_highcont";
        public const string Offline = "offline_";
        public const string Gray = "gray";

    }
}
