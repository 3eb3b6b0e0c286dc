/*
 * Stores one operator device: identity, product code, firmware version, serial numbers, MAC
 * address, device type and counts, notification preferences and sharing flags. Update copies all
 * thirty-two non-key columns from source onto an existing row and leaves Id alone, so the
 * destination keeps its row identity.
 */
using LorviVio.Firmware.Enums;
using SQLite;
using LorviVio.Enums;


namespace LorviVio.Database.Models.V2
{
    public class OperatorModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public bool IsDemoOperator { get; set; }
        /// <summary>
        /// Uuid is indexed for lookups of one operator by its Guid.
        /// </summary>
        [Indexed]
        public Guid Uuid { get; set; }
        public string Name { get; set; }
        public byte ConfigurationVersion { get; set; }
        public InfraVersionProductCodeEnum ProductCode { get; set; }
        public SysDxConfigType DxType { get; set; }
        public byte FwVersionMajor { get; set; }
        public byte FwVersionMinor { get; set; }
        /// <summary>
        /// The two serial number parts are indexed separately, so a query filtering on either
        /// column can use an index.
        /// </summary>
        [Indexed]
        public int SerialNumber1 { get; set; }
        [Indexed]
        public int SerialNumber2 { get; set; }
        /// <summary>
        /// The MAC address is a byte array, which sqlite-net stores as a blob.
        /// </summary>
        public byte[] DeviceMacAddress { get; set; }
        public int PreviousFlags1 { get; set; }
        public int PreviousFlags2 { get; set; }
        public string IpCameraUri { get; set; }
        public string ImageUri { get; set; }
        public string Description { get; set; }
        public string Imei { get; set; }
        /// <summary>
        /// DeviceId is indexed, like the DeviceId column of ActivationModelDbV2.
        /// </summary>
        [Indexed]
        public int DeviceId { get; set; }
        public GsmDeviceTypeEnum DeviceType { get; set; }
        public int DeviceAdmin { get; set; }
        public int ButtonCount { get; set; }
        public int IoCount { get; set; }
        public int RefreshPermission { get; set; }
        public bool BlockNotifications { get; set; }
        public bool TextToSpeechDeviceName { get; set; }
        public bool TextToSpeechMessage { get; set; }
        public string CustomNotificationTone { get; set; }
        public int CustomNotificationToneIndex { get; set; }
        public bool AllowedToViewAdmins { get; set; }
        public bool IsSharedDevice { get; set; }
        /// <summary>
        /// SharedAccessGuid is a plain Guid column, not declared as a foreign key, so the
        /// extensions load no related row through it.
        /// </summary>
        public Guid SharedAccessGuid { get; set; }
        public bool AllowedToShareAccess { get; set; }

        //update
        public static void Update(OperatorModelDbV2 source, OperatorModelDbV2 destination)
        {
            //data
            destination.Uuid = source.Uuid;
            // The byte array reference is assigned, not copied, so source and destination share
            // the same array until one of them is given a new one.
            destination.DeviceMacAddress = source.DeviceMacAddress;
            destination.FwVersionMajor = source.FwVersionMajor;
            destination.FwVersionMinor = source.FwVersionMinor;
            destination.IsDemoOperator = source.IsDemoOperator;
            destination.ProductCode = source.ProductCode;
            destination.DxType = source.DxType;
            destination.SerialNumber1 = source.SerialNumber1;
            destination.SerialNumber2 = source.SerialNumber2;
            // ConfigurationVersion and the firmware fields are single bytes, so each value stays
            // within 0 to 255.
            destination.ConfigurationVersion = source.ConfigurationVersion;
            destination.Name = source.Name;
            destination.PreviousFlags1 = source.PreviousFlags1;
            destination.PreviousFlags2 = source.PreviousFlags2;
            destination.IpCameraUri = source.IpCameraUri;
            destination.ImageUri = source.ImageUri;
            destination.Description = source.Description;
            destination.Imei = source.Imei;
            destination.DeviceId = source.DeviceId;
            destination.DeviceType = source.DeviceType;
            destination.DeviceAdmin = source.DeviceAdmin;
            destination.ButtonCount = source.ButtonCount;
            destination.IoCount = source.IoCount;
            destination.RefreshPermission = source.RefreshPermission;
            destination.BlockNotifications = source.BlockNotifications;
            destination.TextToSpeechDeviceName = source.TextToSpeechDeviceName;
            destination.TextToSpeechMessage = source.TextToSpeechMessage;
            destination.CustomNotificationTone = source.CustomNotificationTone;
            destination.CustomNotificationToneIndex = source.CustomNotificationToneIndex;
            destination.AllowedToViewAdmins = source.AllowedToViewAdmins;
            // The sharing flags and SharedAccessGuid are copied as a group, so an update from a
            // non-shared source also overwrites the destination's sharing Guid.
            destination.IsSharedDevice = source.IsSharedDevice;
            destination.SharedAccessGuid = source.SharedAccessGuid;
            destination.AllowedToShareAccess = source.AllowedToShareAccess;
        }
    }
}
