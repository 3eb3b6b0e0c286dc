/*
 * Device kinds for sharing: None 0, Ultra 1, Smart 2; the default is None.
 */
namespace LorviVio.Enums.AccessSharing;

public enum ShareDeviceTypeEnum
{
	None,
	Ultra,
	Smart
}
