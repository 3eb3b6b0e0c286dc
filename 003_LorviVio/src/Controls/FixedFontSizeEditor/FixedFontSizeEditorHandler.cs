#if ANDROID
using Microsoft.Maui.Handlers;
using System;
using Android.Widget;
using LorviVio.Enums;

namespace LorviVio.Controls.FixedFontSizeEditor;


/// <summary>
/// Creates Android handler for FixedFontSizeEditor.
/// </summary>
public class FixedFontSizeEditorHandler : EditorHandler
{
    static FixedFontSizeEditorHandler()
    {
        Mapper.AppendToMapping("FontSize", MapTextSize);
    }

    /// <summary>
    /// Maps new font size.
    /// </summary>
    /// <param name="handler">Editor handler</param>
    /// <param name="view">Original view</param>
    public static void MapTextSize(IEditorHandler handler, Microsoft.Maui.IEditor view)
    {
        try
        {
            if (view is not FixedFontSizeEditor lView || handler is not FixedFontSizeEditorHandler lHandler)
                return;

            var lFontSize = FixedFontSize.GetFontSize(lView.FontSize, lView.ForceFixedSize);

            if (lHandler.PlatformView is TextView lLabel)
            {
                lLabel.SetTextSize(Android.Util.ComplexUnitType.Dip, (float)lFontSize);
            }
        }
        catch (System.Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
#endif
