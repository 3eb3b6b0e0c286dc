/*
 * Input/output direction; Output is 0 and so the default.
 */
namespace LorviVio.Enums;

public enum IoDirectionEnum
{
    Output,
    Input
}
