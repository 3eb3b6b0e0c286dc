/*
 * Turns a GSM IO state colour value into the MAUI colour it is drawn in. Two members use explicit
 * hex colours rather than named ones, and every member not listed falls through to Transparent.
 */
using LorviVio.Enums;

namespace LorviVio.Mappers
{
    internal static class GsmStateColorToColorMapper
    {
        /// <summary>
        /// The colour an Ultra IO state is drawn in; None has no colour.
        /// </summary>
        public static Color Map(GsmStateColorsEnum stateColor)
        {
            // The discard arm also catches integers cast to the enum that match no member, so an
            // unexpected stored value draws as Transparent instead of throwing.
            return stateColor switch
            {
                GsmStateColorsEnum.Green => Colors.Green,
                GsmStateColorsEnum.Red => Colors.Red,
                GsmStateColorsEnum.Blue => Colors.Blue,
                GsmStateColorsEnum.Gray => Colors.Gray,
                GsmStateColorsEnum.Orange => Colors.Orange,
                GsmStateColorsEnum.MossGreen => Color.FromArgb("#8A9A5B"),
                GsmStateColorsEnum.Pink => Colors.Pink,
                GsmStateColorsEnum.YellowGreen => Colors.YellowGreen,
                GsmStateColorsEnum.Peach => Color.FromArgb("#FFE5B4"),
                GsmStateColorsEnum.Black => Colors.Black,
                _ => Colors.Transparent
            };
        }
    }
}
