/*
 * Holds the name of the folder kept for device image files.
 */
namespace LorviVio.Constants
{
    public class FileConstants
    {
        public const string DeviceImageFolder = "DeviceImages";
    }
}
