/*
 * Product kinds numbered 0 to 38 by declaration order, with no explicit values.
 */
namespace LorviVio.Enums;

public enum ProductsEnum
{
    DranoNoPro,
    D5Smart,
    SDO4Smart,
    D5MotorControl,
    BLE,
    IO,
    D5Charger,
    DxPowerPack,
    DxSolar,
    /// <summary>
    /// Unused still takes the value 9, so removing it would shift GSM and every later member down
    /// by one.
    /// </summary>
    Unused,
    GSM,
    D54G,
    D10Smart,
    D3Smart,
    PhotonSmart,
    D5SmartV2,
    D10TurboSmart,
    DxBLE,
    UnknownDx,
    D20Smart,
    DranoNoRemote,
    GUltra2g,
    GSpeakUltra2g,
    GUltra3gPenta,
    GSpeakUltra3gPenta,
    GUltra3g,
    GSpeakUltra3g,
    GUltra4g,
    GSpeakUltra4g,
    GSmart,
    VSeries,
    Vantage,
    VertX,
    Vector,
    UnknownVx,
    DSeries,
    D5EvoSmart,
    D3Ble,
    D5EvoSmartBle
}
