/*
 * Internal tab list: Actions 0 and Inbox 1, the same values UltraDeviceDetailTabEnum gives them.
 */
namespace LorviVio.Enums;

enum SmartDeviceDetailTabEnum
{
    Actions,
    Inbox
}
