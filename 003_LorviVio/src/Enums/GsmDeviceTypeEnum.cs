namespace LorviVio.Enums;

/// <summary>
/// Numbering starts at 10. Even values are Gultra models and the next odd value is the Gspeak
/// counterpart, e.g. Gultra4G = 16, GspeakUltra4G = 17.
/// </summary>
public enum GsmDeviceTypeEnum
{
    /// <summary>
    /// 0: the type a Smart (Bluetooth) device keeps, since only GSM devices set one.
    /// </summary>
    GSM_DEVICE_TYPE_SMART = 0,
    Gultra2G = 10,
    GspeakUltra2G = 11,
    Gultra3G = 12,
    GspeakUltra3G = 13,
    GultraPenta = 14,
    GspeakUltraPenta = 15,
    Gultra4G = 16,
    GspeakUltra4G = 17,
    Gultra4Gs = 18,
    GspeakUltra4Gs = 19
}
