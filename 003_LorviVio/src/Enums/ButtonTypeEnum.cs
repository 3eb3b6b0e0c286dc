/*
 * Button styles Primary, Secondary and Warning; Primary is the zero value and default.
 */
namespace LorviVio.Enums;

public enum ButtonTypeEnum {
    Primary,
    Secondary,
    Warning
}
