/*
 * Extends the Syncfusion label style with a named font size, turned into a number when read, plus
 * an underline flag.
 */
using LorviVio.Enums;
using Syncfusion.Maui.Core;

namespace LorviVio.Controls.FixedFontSizeEditor;

public class CustomFontTextInputLabelStyle : LabelStyle
{

    public FixedFontSizeEnum ForcedFontSizeName { get; set; }

    public bool ShowUnderline { get; set; }

    /// <summary>
    /// Recomputed on each read, and always passes false where the editor, entry and label handlers
    /// pass their ForceFixedSize.
    /// </summary>
    public double ForcedFontSize => FixedFontSize.GetFontSize(ForcedFontSizeName, false);
}
