/*
 * Picks an image file name for a GSM device type: every G-ULTRA variant shares one image and every
 * G-SPEAK ULTRA variant shares another.
 */
using LorviVio.Enums;

namespace LorviVio.Mappers;

public static class GsmDeviceImageMapper
{
  public static string Map(GsmDeviceTypeEnum deviceType)
  {
    switch (deviceType)
    {
      case GsmDeviceTypeEnum.Gultra2G:
      case GsmDeviceTypeEnum.Gultra3G:
      case GsmDeviceTypeEnum.GultraPenta:
      case GsmDeviceTypeEnum.Gultra4G:
      case GsmDeviceTypeEnum.Gultra4Gs:
        return "device_gultra.png";
      case GsmDeviceTypeEnum.GspeakUltra2G:
      case GsmDeviceTypeEnum.GspeakUltra3G:
      case GsmDeviceTypeEnum.GspeakUltraPenta:
      case GsmDeviceTypeEnum.GspeakUltra4G:
      case GsmDeviceTypeEnum.GspeakUltra4Gs:
        return "device_gspeak.png";
      // Any type not listed falls back to the G-ULTRA image instead of failing.
      default:
        return "device_gultra.png";
    }
  }
}
