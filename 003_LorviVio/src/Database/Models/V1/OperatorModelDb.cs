/*
 * Stores one operator device record, with its identity (Uuid, serial numbers, MAC address, IMEI),
 * firmware version, product and DX types, counts, notification and speech preferences, and sharing
 * flags. OperatorModelDb.Update overwrites an existing row from another instance. sqlite-net maps
 * each public property to a column, so adding a property adds a column.
 */
using System;
using LorviVio.Enums;
using LorviVio.Firmware.Enums;
using SQLite;

namespace LorviVio.Database.Models.V1;

public class OperatorModelDb
{
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }

    public bool IsDemoOperator { get; set; }
    public Guid Uuid { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// ConfigurationVersion, FwVersionMajor and FwVersionMinor are bytes, so each holds 0 to 255.
    /// </summary>
    public byte ConfigurationVersion { get; set; }

    public InfraVersionProductCodeEnum ProductCode { get; set; }
    public SysDxConfigType DxType { get; set; }

    public byte FwVersionMajor { get; set; }

    public byte FwVersionMinor { get; set; }
    /// <summary>
    /// The serial number is split over two int columns, and Update copies both together.
    /// </summary>
    public int SerialNumber1 { get; set; }
    public int SerialNumber2 { get; set; }
    /// <summary>
    /// A byte array is stored as a blob. Update assigns the array reference, so source and
    /// destination then share one array, and writing into it changes both.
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
    public string CustomNotificationTone { get; set; }
    public int CustomNotificationToneIndex { get; set; }
    public bool AllowedToViewAdmins { get; set; }
    public bool IsSharedDevice { get; set; }
    public Guid SharedAccessGuid { get; set; }
    public bool AllowedToShareAccess { get; set; }

    /// <summary>
    /// Copies every property except Id onto the destination in place. The copy order has no effect
    /// because each assignment is independent. A new property is not copied unless a line is added
    /// here.
    /// </summary>
    public static void Update(OperatorModelDb source, OperatorModelDb destination)
    {
        destination.Uuid = source.Uuid;
        destination.DeviceMacAddress = source.DeviceMacAddress;
        destination.FwVersionMajor = source.FwVersionMajor;
        destination.FwVersionMinor = source.FwVersionMinor;

        destination.IsDemoOperator = source.IsDemoOperator;
        destination.ProductCode = source.ProductCode;
        destination.DxType = source.DxType;
        destination.SerialNumber1 = source.SerialNumber1;
        destination.SerialNumber2 = source.SerialNumber2;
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
        destination.IsSharedDevice = source.IsSharedDevice;
        // SharedAccessGuid is copied even when IsSharedDevice is false, so it keeps whatever value
        // the source had.
        destination.SharedAccessGuid = source.SharedAccessGuid;
        destination.AllowedToShareAccess = source.AllowedToShareAccess;
    }
}
