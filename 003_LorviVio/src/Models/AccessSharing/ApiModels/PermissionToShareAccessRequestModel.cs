/*
 * Asks whether a user number may share a device, identified by its device type, numeric id and
 * serial number.
 */
using LorviVio.Enums.AccessSharing;

namespace LorviVio.Models.AccessSharing.ApiModels
{
    public class PermissionToShareAccessRequestModel
    {
        public ShareDeviceTypeEnum ShareDeviceType { get; set; }
        public string UserNumber { get; set; }
        public int UltraDeviceId { get; set; }
        public string SmartSerialNumber { get; set; }
    }
}
