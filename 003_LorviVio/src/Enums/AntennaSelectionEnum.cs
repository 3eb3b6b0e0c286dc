/*
 * Internal or external antenna choice; Internal is the zero value and default.
 */
namespace LorviVio.Enums;

internal enum AntennaSelectionEnum {
    Internal,
    External
}
