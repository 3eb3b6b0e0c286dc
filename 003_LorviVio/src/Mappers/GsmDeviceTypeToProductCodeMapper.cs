/*
 * Maps a GSM device type to its firmware product code. It groups the variants exactly as the image
 * mapper does, so a device's image and product code agree.
 */
using LorviVio.Enums;
using LorviVio.Firmware.Enums;

namespace LorviVio.Mappers;

public static class GsmDeviceTypeToProductCodeMapper
{
  public static InfraVersionProductCodeEnum Map(GsmDeviceTypeEnum gsmDeviceType)
  {
    switch (gsmDeviceType)
    {
      case GsmDeviceTypeEnum.Gultra2G:
      case GsmDeviceTypeEnum.Gultra3G:
      case GsmDeviceTypeEnum.GultraPenta:
      case GsmDeviceTypeEnum.Gultra4G:
      case GsmDeviceTypeEnum.Gultra4Gs:
        return InfraVersionProductCodeEnum.GULTRA;

      case GsmDeviceTypeEnum.GspeakUltra2G:
      case GsmDeviceTypeEnum.GspeakUltra3G:
      case GsmDeviceTypeEnum.GspeakUltraPenta:
      case GsmDeviceTypeEnum.GspeakUltra4G:
      case GsmDeviceTypeEnum.GspeakUltra4Gs:
        return InfraVersionProductCodeEnum.GSPEAKULTRA;

      // Unknown types default to GULTRA, which matches the image mapper's fallback.
      default:
        return InfraVersionProductCodeEnum.GULTRA;
    }
  }
}
