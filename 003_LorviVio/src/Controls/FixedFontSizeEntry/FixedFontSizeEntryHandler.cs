#if ANDROID
using Microsoft.Maui.Handlers;
using System;
using Android.Widget;
using Android.Content.Res;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using LorviVio.Enums;
using View = Android.Views.View;

namespace LorviVio.Controls.FixedFontSizeEntry;

/// <summary>
/// Creates Android handler for FixedFontSizeEntry.
/// </summary>
public class FixedFontSizeEntryHandler : Microsoft.Maui.Handlers.EntryHandler
{
    static FixedFontSizeEntryHandler()
    {
        Mapper.AppendToMapping("FontSize", MapTextSize);
    }

    /// <summary>
    /// Maps new font size.
    /// </summary>
    /// <param name="handler">Entry handler</param>
    /// <param name="view">Original view</param>
    public static void MapTextSize(IEntryHandler handler, IEntry view)
    {
        try
        {
            if (view is not FixedFontSizeEntry lView || handler is not FixedFontSizeEntryHandler lHandler)
                return;

            var lFontSize = FixedFontSize.GetFontSize(lView.FontSize, lView.ForceFixedSize);

            if (lHandler.PlatformView is View lViewHandler)
            {
                lViewHandler.BackgroundTintList = ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            }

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
