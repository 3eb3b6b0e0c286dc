/*
 * Data holder for one installed app: its name, package name, optional icon path, and numeric and
 * text versions.
 */
namespace LorviVio.Droid.Models.Device
{
    public class InstalledAppInfo
    {
        public string AppName { get; set; }
        public string PackageName { get; set; }
        public string? AppIconPath { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }
}
