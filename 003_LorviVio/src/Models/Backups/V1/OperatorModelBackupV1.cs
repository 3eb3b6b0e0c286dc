/*
 * Flat record of one operator device for a version 1 backup, holding its identity, product and
 * firmware details, hardware counts and per-device notification preferences as plain values with
 * no logic.
 */
using LorviVio.Firmware.Enums;
using LorviVio.Enums;

namespace LorviVio.Models.Backups.V1
{
    public class OperatorModelBackupV1
    {
        public bool IsDemoOperator { get; set; }
        public Guid Uuid { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Version fields are single bytes, so each holds only 0 to 255.
        /// </summary>
        public byte ConfigurationVersion { get; set; }
        public InfraVersionProductCodeEnum ProductCode { get; set; }
        public SysDxConfigType DxType { get; set; }
        public byte FwVersionMajor { get; set; }
        public byte FwVersionMinor { get; set; }
        public int SerialNumber1 { get; set; }
        public int SerialNumber2 { get; set; }
        /// <summary>
        /// Raw MAC address bytes; this type does not fix their length, and an unset value stays
        /// null.
        /// </summary>
        public byte[] DeviceMacAddress { get; set; }
        public int PreviousFlags1 { get; set; }
        public int PreviousFlags2 { get; set; }
        public string IpCameraUri { get; set; }
        public string ImageUri { get; set; }
        public string Description { get; set; }
        public string Imei { get; set; }
        public int DeviceId { get; set; }
        public GsmDeviceTypeEnum DeviceType { get; set; }
        public int DeviceAdmin { get; set; }
        public int ButtonCount { get; set; }
        public int IoCount { get; set; }
        public int RefreshPermission { get; set; }
        public bool BlockNotifications { get; set; }
        public bool TextToSpeechDeviceName { get; set; }
        public bool TextToSpeechMessage { get; set; }
        /// <summary>
        /// The tone is stored both by name and by index as independent properties, so nothing here
        /// keeps them in agreement.
        /// </summary>
        public string CustomNotificationTone { get; set; }
        public int CustomNotificationToneIndex { get; set; }
        public bool AllowedToViewAdmins { get; set; }
    }
}
