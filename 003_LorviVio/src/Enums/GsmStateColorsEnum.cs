/*
 * Colour choices from None 0 to Black 10; the default is None.
 */
namespace LorviVio.Enums;

public enum GsmStateColorsEnum
{
	None,
	Green,
	Red,
	Blue,
	Gray,
	Orange,
	MossGreen,
	Pink,
	YellowGreen,
	Peach,
	Black
}
