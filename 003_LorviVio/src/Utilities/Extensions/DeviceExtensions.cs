/*
 * Chooses a bundled device image from the operator's product and GSM device type, and tells
 * whether the operator's image differs from that default.
 */
using LorviVio.Enums;
using LorviVio.Models;

namespace LorviVio.Utilities.Extensions;

internal static class DeviceExtensions
{
    /// <summary>
    /// Any ImageUri other than the default, including null, counts as a custom image.
    /// </summary>
    public static bool HasCustomImage(this OperatorModel operatorModel) =>
        operatorModel.ImageUri != operatorModel.GetDefaultImageUri();

    /// <summary>
    /// For example, a GSM operator with GspeakUltra4G maps to device_gspeak.png, a GSM operator
    /// with an unlisted device type falls back to device_gultra.png, and any unlisted product maps
    /// to device_dx.png.
    /// </summary>
    public static string GetDefaultImageUri(this OperatorModel operatorModel) =>
        operatorModel.ProductType switch
        {
            ProductsEnum.SDO4Smart => "device_sdo4.png",
            ProductsEnum.GSM => operatorModel.DeviceType switch
            {
                GsmDeviceTypeEnum.Gultra2G or
                GsmDeviceTypeEnum.Gultra3G or
                GsmDeviceTypeEnum.GultraPenta or
                GsmDeviceTypeEnum.Gultra4G or
                GsmDeviceTypeEnum.Gultra4Gs => "device_gultra.png",

                GsmDeviceTypeEnum.GspeakUltra2G or
                GsmDeviceTypeEnum.GspeakUltra3G or
                GsmDeviceTypeEnum.GspeakUltraPenta or
                GsmDeviceTypeEnum.GspeakUltra4G or
                GsmDeviceTypeEnum.GspeakUltra4Gs => "device_gspeak.png",

                var _ => "device_gultra.png"
            },
            ProductsEnum.VSeries or
            ProductsEnum.Vantage or
            ProductsEnum.VertX or
            ProductsEnum.Vector or
            ProductsEnum.UnknownVx => "device_vx.png",
            var _ => "device_dx.png"
        };
}
