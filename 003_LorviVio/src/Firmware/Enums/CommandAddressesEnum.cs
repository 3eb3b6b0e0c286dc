/*
 * Two int command addresses with explicit values, so their order has no effect.
 */
namespace LorviVio.Firmware.Enums;

public enum CommandAddressesEnum
{
	ChangeConnectionParameters = 268435452,

	AuthMobilePhoneUser = 134217742
}
