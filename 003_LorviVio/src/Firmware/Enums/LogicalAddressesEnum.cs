/*
 * Fixed logical addresses with explicit int values, so reordering them changes nothing.
 */
namespace LorviVio.Firmware.Enums;

public enum LogicalAddressesEnum
{
    BleRemoteUser = 9444744,

    AppPhoneAdminFile = 268442892,
    AppMobileAdminFile = 268437427,

    AppPhoneAdminFileVx = 268442733
}
