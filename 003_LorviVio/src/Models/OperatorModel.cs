using BoilerplateGenerator;
using LorviVio.Enums;
using LorviVio.Firmware.Enums;
using Prism.Mvvm;

namespace LorviVio.Models;

/// <summary>
/// One paired device. The stored fields are those of OperatorModelDbV2 (OperatorModelMapper copies
/// them); the scan fields (Connectable, Rssi, IsClosest, AddDeviceState, ConnectingToOperator)
/// live only while the app runs.
/// </summary>
public partial class OperatorModel : BindableBase
{
    public int Id { get; set; }
    public bool IsDemoOperator { get; set; }
    public Guid Uuid { get; set; }
    [PrismProperty] private string _name;
    public byte ConfigurationVersion { get; set; }
    public InfraVersionProductCodeEnum ProductCode { get; set; }
    public SysDxConfigType dxType { get; set; }
    public byte FwVersionMajor { get; set; }
    public byte FwVersionMinor { get; set; }
    public int SerialNumber1 { get; set; }
    public int SerialNumber2 { get; set; }
    public byte[] DeviceMacAddress { get; set; }
    public int PreviousFlags1 { get; set; }
    public int PreviousFlags2 { get; set; }
    public string IpCameraUri { get; set; }
    [PrismProperty] private string _imageUri;
    [PrismProperty] private string _description;
    public string Imei { get; set; }
    public int DeviceId { get; set; }
    public GsmDeviceTypeEnum DeviceType { get; set; }
    public int DeviceAdmin { get; set; }
    public int ButtonCount { get; set; }
    public int IoCount { get; set; }
    public int RefreshPermission { get; set; }
    [PrismProperty] private bool _blockNotifications;
    public bool TextToSpeechDeviceName { get; set; }
    public bool TextToSpeechMessage { get; set; }
    public string CustomNotificationTone { get; set; }
    public int CustomNotificationToneIndex { get; set; }
    public bool AllowedToViewAdmins { get; set; }
    public bool IsSharedDevice { get; set; }
    public Guid SharedAccessGuid { get; set; }
    public bool AllowedToShareAccess { get; set; }

    public LorviVio.Infrastructure.TransferProtocolTypes.CONNECT_STATE Connectable { get; set; }
    public int Rssi { get; set; }
    private bool _isClosest;
    public bool IsClosest { get => _isClosest; set { if (SetProperty(ref _isClosest, value)) RaisePropertyChanged(nameof(SignalIcon)); } }
    /// <summary>
    /// The add-device list marks the closest device (strongest signal) with the signal icon.
    /// </summary>
    public string SignalIcon => IsClosest ? "signal.png" : null;
    public bool ConnectingToOperator { get; set; }
    [PrismProperty] private AddSmartDeviceStateEnum _addDeviceState;

    /// <summary>
    /// The two stored halves of the serial number; a device found again in a scan is matched by it.
    /// </summary>
    public string SerialNumber => $"{SerialNumber1}-{SerialNumber2}";

    /// <summary>
    /// The product family, from the product code and, for Dx controllers, the Dx type.
    /// </summary>
    public ProductsEnum ProductType => ProductCode switch
    {
        InfraVersionProductCodeEnum.GULTRA or InfraVersionProductCodeEnum.GSPEAKULTRA => ProductsEnum.GSM,
        InfraVersionProductCodeEnum.SDO4SMART => ProductsEnum.SDO4Smart,
        InfraVersionProductCodeEnum.VX_CORE or InfraVersionProductCodeEnum.VX_BLUETOOTH => ProductsEnum.UnknownVx,
        InfraVersionProductCodeEnum.D3_CORE or InfraVersionProductCodeEnum.D3_BLUETOOTH
            or InfraVersionProductCodeEnum.D3_CORE_PLUS or InfraVersionProductCodeEnum.D3_ESP => ProductsEnum.D3Smart,
        InfraVersionProductCodeEnum.D5ES_CORE or InfraVersionProductCodeEnum.D5ES_BLUETOOTH
            or InfraVersionProductCodeEnum.D5ES_CORE_PLUS or InfraVersionProductCodeEnum.D5ES_ESP => ProductsEnum.D5EvoSmart,
        _ => dxType switch
        {
            SysDxConfigType.D5 => ProductsEnum.D5Smart,
            SysDxConfigType.D10 => ProductsEnum.D10Smart,
            SysDxConfigType.D10Turbo => ProductsEnum.D10TurboSmart,
            SysDxConfigType.D20 => ProductsEnum.D20Smart,
            _ => ProductsEnum.UnknownDx
        }
    };

    /// <summary>
    /// The language key of the device kind (gate, garage or GSM), as the add-device page shows it.
    /// </summary>
    public string GetDescription() => ProductType switch
    {
        ProductsEnum.GSM => "GsmDeviceDescription",
        ProductsEnum.SDO4Smart => "GarageDeviceDescription",
        _ => "GateDeviceDescription"
    };
}
