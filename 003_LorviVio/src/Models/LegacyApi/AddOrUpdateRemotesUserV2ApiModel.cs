/*
 * Extends the user add-or-update body with manufacturer, model, platform and operating version
 * fields that describe the device.
 */
using LorviVio.Models.Api;

namespace LorviVio.Models.LegacyApi;


public class AddOrUpdateRemotesUserV2ApiModel : AddOrUpdateRemotesUserApiModel
{
    public string Manufacturer { get; set; }
    public string DeviceModel { get; set; }
    public string DevicePlatform { get; set; }
    public string OperatingVersion { get; set; }
}
