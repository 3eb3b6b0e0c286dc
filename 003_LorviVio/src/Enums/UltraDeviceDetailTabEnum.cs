/*
 * Internal tab list numbered Actions 0, Inbox 1, Info 2, Sms 3.
 */
namespace LorviVio.Enums;

enum UltraDeviceDetailTabEnum
{
    Actions,
    Inbox,
    Info,
    Sms
}
