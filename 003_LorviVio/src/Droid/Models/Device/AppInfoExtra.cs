/*
 * Data holder for an app's name, optional icon path, and numeric and text versions.
 */
namespace LorviVio.Droid.Models.Device
{
    public class AppInfoExtra
    {
        public string AppName { get; set; }
        public string? AppIconPath { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }
}
