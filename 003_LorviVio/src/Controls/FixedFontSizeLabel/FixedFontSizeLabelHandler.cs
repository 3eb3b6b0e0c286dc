#if ANDROID
using Microsoft.Maui.Handlers;
using System;
using Android.Widget;
using LorviVio.Enums;
using Label = Microsoft.Maui.Controls.Label;

namespace LorviVio.Controls.FixedFontSizeLabel;

/// <summary>
/// Creates Android handler for FixedFontSizeLabel.
/// </summary>
public class FixedFontSizeLabelHandler : LabelHandler
{
    static FixedFontSizeLabelHandler()
    {
        Mapper.AppendToMapping("FontSize", MapTextSize);
    }

    /// <summary>
    /// Maps new font size.
    /// </summary>
    /// <param name="handler">Label handler</param>
    /// <param name="view">Original view</param>
    public static void MapTextSize(ILabelHandler handler, Microsoft.Maui.ILabel view)
    {
        try
        {
            if (view is not FixedFontSizeLabel lView || handler is not FixedFontSizeLabelHandler lHandler)
                return;

            var lFontSize = FixedFontSize.GetFontSize(lView.FontSize, lView.ForceFixedSize);

            if (lHandler.PlatformView is TextView lLabel)
            {
                lLabel.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)lFontSize);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
#endif
