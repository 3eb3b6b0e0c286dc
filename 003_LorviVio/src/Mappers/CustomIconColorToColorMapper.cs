/*
 * Converts an icon colour choice into a display Color. When highContrastMode is set, a stronger
 * hex shade is used.
 */
namespace LorviVio.Mappers
{
    internal class CustomIconColorToColorMapper
    {
        public static Color Map(CustomIconColor colorId, bool highContrastMode = false)
        {
            // Unknown colour values fall back to the normal Green shade, even when
            // highContrastMode is true.
            return colorId switch
            {
                CustomIconColor.Green => Color.FromHex(highContrastMode ? "90C319" : "C1DE7F"),
                CustomIconColor.Pink => Color.FromHex(highContrastMode ? "F04438" : "FECDCA"),
                CustomIconColor.Orange => Color.FromHex(highContrastMode ? "F79009" : "FEDF89"),
                CustomIconColor.Teal => Color.FromHex(highContrastMode ? "12B76A" : "A6F4C5"),
                CustomIconColor.Purple => Color.FromHex(highContrastMode ? "8576DA" : "D5D9EB"),
                CustomIconColor.Blue => Color.FromHex(highContrastMode ? "06AED4" : "A5F0FC"),
                _ => Color.FromHex("#C1DE7F")
            };
        }
    }
}
