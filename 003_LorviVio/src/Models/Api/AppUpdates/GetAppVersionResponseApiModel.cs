/*
 * Response body with a latest and a required version string for each of three platforms. Only the
 * Huawei platform also carries an update size, given in megabytes. A single modification time
 * covers the whole record.
 */
namespace LorviVio.Models.Api.AppUpdates;

public class GetAppVersionResponseApiModel
{
    public string AppName { get; set; }
    public string LatestAndroidVersion { get; set; }
    public string RequiredAndroidVersion { get; set; }
    public string LatestIosVersion { get; set; }
    public string RequiredIosVersion { get; set; }
    public string LatestHuaweiVersion { get; set; }
    public string RequiredHuaweiVersion { get; set; }
    public double LatestHuaweiUpdateSizeMegabytes { get; set; }
    public DateTime ModifiedDate { get; set; }
}
