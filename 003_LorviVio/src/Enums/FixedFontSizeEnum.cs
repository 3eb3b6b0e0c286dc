/*
 * Font size choices mixing size steps (XMicro to XXXLarge) and text roles; Default is 0.
 */
namespace LorviVio.Enums;

public enum FixedFontSizeEnum
{
    Default,
    XMicro,
    Micro,
    Small,
    Medium,
    Large,
    XLarge,
    XXLarge,
    XXXLarge,
    Body,
    Header,
    Title,
    Subtitle,
    Caption,
    Titlebar
}
