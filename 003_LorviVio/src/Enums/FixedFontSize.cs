/*
 * Maps a named size level to a fixed numeric font size, choosing one of two lookup tables by
 * whether the app runs on Android.
 */
using Microsoft.Maui.Devices;

namespace LorviVio.Enums;

public static class FixedFontSize
{
	public static double GetFontSize(FixedFontSizeEnum forcedFontSize = FixedFontSizeEnum.Default, bool forcefixedsize = false)
	{
		double fontSize;
		// Both tables hold the same values, so a size meant only for Android needs changing in
		// this first table alone.
		if (DeviceInfo.Platform == DevicePlatform.Android)
		{
			// Small and Default share 14, and any value not listed falls to the discard arm, also
			// 14; for example, Header gives 71.
			fontSize = forcedFontSize switch
			{
				FixedFontSizeEnum.XMicro => 11,
				FixedFontSizeEnum.Micro => 12,
				FixedFontSizeEnum.Small or FixedFontSizeEnum.Default => 14,
				FixedFontSizeEnum.Medium => 16,
				FixedFontSizeEnum.Large => 18,
				FixedFontSizeEnum.XLarge => 20,
				FixedFontSizeEnum.XXLarge => 24,
				FixedFontSizeEnum.XXXLarge => 30,
				FixedFontSizeEnum.Body => 14,
				FixedFontSizeEnum.Header => 71,
				FixedFontSizeEnum.Title => 60,
				FixedFontSizeEnum.Subtitle => 48,
				FixedFontSizeEnum.Caption => 12,
				FixedFontSizeEnum.Titlebar => 20,
				_ => 14,
			};
		}
        else
		{
			fontSize = forcedFontSize switch
            {
				FixedFontSizeEnum.XMicro => 11,
				FixedFontSizeEnum.Micro => 12,
				FixedFontSizeEnum.Small or FixedFontSizeEnum.Default => 14,
				FixedFontSizeEnum.Medium => 16,
				FixedFontSizeEnum.Large => 18,
				FixedFontSizeEnum.XLarge => 20,
				FixedFontSizeEnum.XXLarge => 24,
				FixedFontSizeEnum.XXXLarge => 30,
				FixedFontSizeEnum.Body => 14,
				FixedFontSizeEnum.Header => 71,
				FixedFontSizeEnum.Title => 60,
				FixedFontSizeEnum.Subtitle => 48,
				FixedFontSizeEnum.Caption => 12,
				FixedFontSizeEnum.Titlebar => 20,
				_ => 14,
			};
		}
		return fontSize;
	}
}
