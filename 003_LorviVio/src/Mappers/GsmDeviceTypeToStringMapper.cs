/*
 * Turns a GSM device type into its display name, such as "G-ULTRA 4G S" for Gultra4Gs.
 */
using LorviVio.Enums;

namespace LorviVio.Mappers;

public static class GsmDeviceTypeToStringMapper
{
  public static string Map(GsmDeviceTypeEnum deviceType)
  {
    switch (deviceType)
    {
      case GsmDeviceTypeEnum.GspeakUltra2G:
        return "G-SPEAK ULTRA 2G";
      case GsmDeviceTypeEnum.GspeakUltra3G:
        return "G-SPEAK ULTRA 3G";
      case GsmDeviceTypeEnum.Gultra2G:
        return "G-ULTRA 2G";
      case GsmDeviceTypeEnum.Gultra3G:
        return "G-ULTRA 3G";
      case GsmDeviceTypeEnum.Gultra4G:
        return "G-ULTRA 4G";
      case GsmDeviceTypeEnum.GspeakUltra4G:
        return "G-SPEAK ULTRA 4G";
      case GsmDeviceTypeEnum.Gultra4Gs:
        return "G-ULTRA 4G S";
      case GsmDeviceTypeEnum.GspeakUltra4Gs:
        return "G-SPEAK ULTRA 4G S";
      // Any type without its own case, including GultraPenta and GspeakUltraPenta, is shown as
      // "Unsupported" rather than throwing.
      default:
        return "Unsupported";
    }
  }
}
