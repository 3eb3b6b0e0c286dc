/*
 * Layout choices for action status frames; Compact and Comfortable carry description keys and icon
 * file names, None carries neither.
 */
using LorviVio.Attributes;
using System.ComponentModel;

namespace LorviVio.Enums;
public enum ActionStatusFrameLayoutEnum {
    None,
    [Description("ActionStatusFrameLayoutCompact")]
    [IconUri("ActionStatusFrameLayoutCompact.png")] Compact,
    [Description("ActionStatusFrameLayoutComfortable")]
    [IconUri("ActionStatusFrameLayoutComfortable.png")] Comfortable
}
