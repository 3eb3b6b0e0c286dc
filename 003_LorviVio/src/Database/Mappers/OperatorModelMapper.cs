/*
 * Converts device operator records between the app model and the V2 database record. Both methods
 * assign the same 33 properties one to one. The only naming difference is the model's lower-case
 * dxType against the record's DxType, and the only value change happens on reading, where a
 * missing notification tone name is replaced by the default resource text. A null tone saved
 * through ToDb therefore comes back as that default after FromDb, while the tone index is copied
 * unchanged in both directions.
 */
using LorviVio.Database.Models.V2;
using LorviVio.Models;
using LorviVio.Resources.LanguageResources;

namespace LorviVio.Database.Mappers;

public static class OperatorModelMapper
{
    /// <summary>
    /// Writes every model value as is, including a null CustomNotificationTone, and copies the
    /// model's dxType into the record's DxType; nothing is validated or defaulted, so renaming
    /// either side of that pair means editing the matching assignment in FromDb too.
    /// </summary>
    public static OperatorModelDbV2 ToDb(OperatorModel operatorModel) => new()
    {
        Id = operatorModel.Id,
        Uuid = operatorModel.Uuid,
        ConfigurationVersion = operatorModel.ConfigurationVersion,
        DxType = operatorModel.dxType,
        Name = operatorModel.Name,
        IsDemoOperator = operatorModel.IsDemoOperator,
        FwVersionMajor = operatorModel.FwVersionMajor,
        FwVersionMinor = operatorModel.FwVersionMinor,
        ProductCode = operatorModel.ProductCode,
        SerialNumber1 = operatorModel.SerialNumber1,
        SerialNumber2 = operatorModel.SerialNumber2,
        DeviceMacAddress = operatorModel.DeviceMacAddress,
        PreviousFlags1 = operatorModel.PreviousFlags1,
        PreviousFlags2 = operatorModel.PreviousFlags2,
        IpCameraUri = operatorModel.IpCameraUri,
        ImageUri = operatorModel.ImageUri,
        Description = operatorModel.Description,
        Imei = operatorModel.Imei,
        DeviceId = operatorModel.DeviceId,
        DeviceType = operatorModel.DeviceType,
        DeviceAdmin = operatorModel.DeviceAdmin,
        ButtonCount = operatorModel.ButtonCount,
        IoCount = operatorModel.IoCount,
        RefreshPermission = operatorModel.RefreshPermission,
        BlockNotifications = operatorModel.BlockNotifications,
        TextToSpeechDeviceName = operatorModel.TextToSpeechDeviceName,
        TextToSpeechMessage = operatorModel.TextToSpeechMessage,
        CustomNotificationTone = operatorModel.CustomNotificationTone,
        CustomNotificationToneIndex = operatorModel.CustomNotificationToneIndex,
        AllowedToViewAdmins = operatorModel.AllowedToViewAdmins,
        IsSharedDevice = operatorModel.IsSharedDevice,
        SharedAccessGuid =  operatorModel.SharedAccessGuid,
        AllowedToShareAccess = operatorModel.AllowedToShareAccess
    };

    /// <summary>
    /// Rebuilds a model from a stored row with the same 33 assignments, except that a null
    /// CustomNotificationTone becomes LanguageResource.Default, read when this runs.
    /// CustomNotificationToneIndex is copied as stored, so after that fallback the tone name and
    /// the index come from different sources; any field left out here keeps its default.
    /// </summary>
    public static OperatorModel FromDb(OperatorModelDbV2 operatorModelDb) => new()
    {
        Id = operatorModelDb.Id,
        Uuid = operatorModelDb.Uuid,
        ConfigurationVersion = operatorModelDb.ConfigurationVersion,
        dxType = operatorModelDb.DxType,
        Name = operatorModelDb.Name,
        IsDemoOperator = operatorModelDb.IsDemoOperator,
        FwVersionMajor = operatorModelDb.FwVersionMajor,
        FwVersionMinor = operatorModelDb.FwVersionMinor,
        ProductCode = operatorModelDb.ProductCode,
        SerialNumber1 = operatorModelDb.SerialNumber1,
        SerialNumber2 = operatorModelDb.SerialNumber2,
        DeviceMacAddress = operatorModelDb.DeviceMacAddress,
        PreviousFlags1 = operatorModelDb.PreviousFlags1,
        PreviousFlags2 = operatorModelDb.PreviousFlags2,
        IpCameraUri = operatorModelDb.IpCameraUri,
        ImageUri = operatorModelDb.ImageUri,
        Description = operatorModelDb.Description,
        Imei = operatorModelDb.Imei,
        DeviceId = operatorModelDb.DeviceId,
        DeviceType = operatorModelDb.DeviceType,
        DeviceAdmin = operatorModelDb.DeviceAdmin,
        ButtonCount = operatorModelDb.ButtonCount,
        IoCount = operatorModelDb.IoCount,
        RefreshPermission = operatorModelDb.RefreshPermission,
        BlockNotifications = operatorModelDb.BlockNotifications,
        TextToSpeechDeviceName = operatorModelDb.TextToSpeechDeviceName,
        TextToSpeechMessage = operatorModelDb.TextToSpeechMessage,
        CustomNotificationTone = operatorModelDb.CustomNotificationTone ?? LanguageResource.Default,
        CustomNotificationToneIndex = operatorModelDb.CustomNotificationToneIndex,
        AllowedToViewAdmins = operatorModelDb.AllowedToViewAdmins,
        IsSharedDevice = operatorModelDb.IsSharedDevice,
        SharedAccessGuid = operatorModelDb.SharedAccessGuid,
        AllowedToShareAccess = operatorModelDb.AllowedToShareAccess
    };
}
