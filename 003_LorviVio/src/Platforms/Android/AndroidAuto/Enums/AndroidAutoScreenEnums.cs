/*
 * Android Auto screen identifiers with explicit numbers; Unspecified is zero.
 */
namespace LorviVio.Platforms.Android.AndroidAuto.Enums;

public enum AndroidAutoScreenEnums
{
    Unspecified = 0,
    Favourites = 2,
    Devices = 3,
    Inbox = 4,
    Operator = 5,
    InboxDetail = 6,
    Pop = 7
}
