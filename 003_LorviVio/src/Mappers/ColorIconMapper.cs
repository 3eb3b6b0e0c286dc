/*
 * Picks a coloured variant of an icon file name. The incoming name is tested against a fixed
 * sequence of substrings, the first match decides the icon kind, and the colour then decides the
 * file. A name that matches no substring, or a matched name with a colour outside the six handled
 * ones, comes back unchanged. Most results follow the pattern colour, underscore, kind and ".png".
 */
using LorviVio.Models;

namespace LorviVio.Mappers
{
    public static class ColorIconMapper
    {
        /// <summary>
        /// The checks run from top to bottom and the first hit wins, so the order matters whenever
        /// one key is contained in another. The one-argument string.Contains is ordinal and
        /// case-sensitive, and a null icon throws. Example: "gate_cancel_auto_close_pirac" with
        /// Pink gives "pink_cancel_auto_close_pirac.png".
        /// </summary>
        public static string GetIcon(CustomIconColor color, string icon)
        {
            // "_arm" is not a substring of "_disarm", so a disarm icon does not stop here and
            // reaches its own branch further down.
            if (icon.Contains("_arm"))
            {
                // If the colour matches none of these six cases, the switch ends without returning
                // and control drops to the final return of the original name.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_arm.png";
                    case CustomIconColor.Pink:
                        return "pink_arm.png";
                    case CustomIconColor.Orange:
                        return "orange_arm.png";
                    case CustomIconColor.Teal:
                        return "teal_arm.png";
                    case CustomIconColor.Purple:
                        return "purple_arm.png";
                    case CustomIconColor.Blue:
                        return "blue_arm.png";
                }
            }

            else if (icon.Contains("_clear"))
            {
                // Clear variants. As in the other branches, an unhandled colour falls out of the
                // switch and the input name is returned.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_clear.png";
                    case CustomIconColor.Pink:
                        return "pink_clear.png";
                    case CustomIconColor.Orange:
                        return "orange_clear.png";
                    case CustomIconColor.Teal:
                        return "teal_clear.png";
                    case CustomIconColor.Purple:
                        return "purple_clear.png";
                    case CustomIconColor.Blue:
                        return "blue_clear.png";
                }
            }

            else if (icon.Contains("_disarm"))
            {
                // Reached only for names containing neither "_arm" nor "_clear"; for example,
                // "x_disarm" with Teal gives "teal_disarm.png".
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_disarm.png";
                    case CustomIconColor.Pink:
                        return "pink_disarm.png";
                    case CustomIconColor.Orange:
                        return "orange_disarm.png";
                    case CustomIconColor.Teal:
                        return "teal_disarm.png";
                    case CustomIconColor.Purple:
                        return "purple_disarm.png";
                    case CustomIconColor.Blue:
                        return "blue_disarm.png";
                }
            }

            else if (icon.Contains("holiday_lock"))
            {
                // Holiday lock icons. This key has no leading underscore, so it matches anywhere
                // in the name.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_holiday_lock.png";
                    case CustomIconColor.Pink:
                        return "pink_holiday_lock.png";
                    case CustomIconColor.Orange:
                        return "orange_holiday_lock.png";
                    case CustomIconColor.Teal:
                        return "teal_holiday_lock.png";
                    case CustomIconColor.Purple:
                        return "purple_holiday_lock.png";
                    case CustomIconColor.Blue:
                        return "blue_holiday_lock.png";
                }
            }

            else if (icon.Contains("cancel_auto_close_pirac"))
            {
                // This test must stay ahead of the "cancel_auto_close" test. Any name containing
                // this longer key also contains the shorter one and would otherwise get the
                // non-pirac image.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_cancel_auto_close_pirac.png";
                    case CustomIconColor.Pink:
                        return "pink_cancel_auto_close_pirac.png";
                    case CustomIconColor.Orange:
                        return "orange_cancel_auto_close_pirac.png";
                    case CustomIconColor.Teal:
                        return "teal_cancel_auto_close_pirac";
                    case CustomIconColor.Purple:
                        return "purple_cancel_auto_close_pirac.png";
                    case CustomIconColor.Blue:
                        return "blue_cancel_auto_close_pirac.png";
                }
            }

            else if (icon.Contains("cancel_auto_close"))
            {
                // Names reaching this point contain "cancel_auto_close" but not the longer pirac
                // key that was tested just before.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_cancel_auto_close.png";
                    case CustomIconColor.Pink:
                        return "pink_cancel_auto_close.png";
                    case CustomIconColor.Orange:
                        return "orange_cancel_auto_close.png";
                    case CustomIconColor.Teal:
                        return "teal_cancel_auto_close.png";
                    case CustomIconColor.Purple:
                        return "purple_cancel_auto_close.png";
                    case CustomIconColor.Blue:
                        return "blue_cancel_auto_close.png";
                }
            }

            else if (icon.Contains("cancel_pirac"))
            {
                // "cancel_pirac" is not part of "cancel_auto_close_pirac", so the two pirac
                // branches cannot both match the same key.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_cancel_pirac.png";
                    case CustomIconColor.Pink:
                        return "pink_cancel_pirac.png";
                    case CustomIconColor.Orange:
                        return "orange_cancel_pirac.png";
                    case CustomIconColor.Teal:
                        return "teal_cancel_pirac.png";
                    case CustomIconColor.Purple:
                        return "purple_cancel_pirac.png";
                    case CustomIconColor.Blue:
                        return "blue_cancel_pirac.png";
                }
            }

            else if (icon.Contains("keep_open"))
            {
                // Keep-open icons. This key is tested before the short "ped" and "trg" keys, which
                // match more loosely.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_keep_open.png";
                    case CustomIconColor.Pink:
                        return "pink_keep_open.png";
                    case CustomIconColor.Orange:
                        return "orange_keep_open.png";
                    case CustomIconColor.Teal:
                        return "teal_keep_open.png";
                    case CustomIconColor.Purple:
                        return "purple_keep_open.png";
                    case CustomIconColor.Blue:
                        return "blue_keep_open.png";
                }
            }

            else if (icon.Contains("ped"))
            {
                // "ped" matches any name that contains those three letters anywhere. A new key
                // that contains them therefore has to be tested above this branch to be reachable.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_ped.png";
                    case CustomIconColor.Pink:
                        return "pink_ped.png";
                    case CustomIconColor.Orange:
                        return "orange_ped.png";
                    case CustomIconColor.Teal:
                        return "teal_ped.png";
                    case CustomIconColor.Purple:
                        return "purple_ped.png";
                    case CustomIconColor.Blue:
                        return "blue_ped.png";
                }
            }

            else if (icon.Contains("trg"))
            {
                // The same holds for "trg": any name containing it that missed every earlier key
                // lands here.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_trg.png";
                    case CustomIconColor.Pink:
                        return "pink_trg.png";
                    case CustomIconColor.Orange:
                        return "orange_trg.png";
                    case CustomIconColor.Teal:
                        return "teal_trg.png";
                    case CustomIconColor.Purple:
                        return "purple_trg.png";
                    case CustomIconColor.Blue:
                        return "blue_trg.png";
                }
            }

            else if (icon.Contains("custom1"))
            {
                // The three custom keys differ only in their last digit, and each maps to its own
                // numbered file.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_custom1.png";
                    case CustomIconColor.Pink:
                        return "pink_custom1.png";
                    case CustomIconColor.Orange:
                        return "orange_custom1.png";
                    case CustomIconColor.Teal:
                        return "teal_custom1.png";
                    case CustomIconColor.Purple:
                        return "purple_custom1.png";
                    case CustomIconColor.Blue:
                        return "blue_custom1.png";
                }
            }

            else if (icon.Contains("custom2"))
            {
                // Second custom icon set, matched only when "custom1" is absent from the name.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_custom2.png";
                    case CustomIconColor.Pink:
                        return "pink_custom2.png";
                    case CustomIconColor.Orange:
                        return "orange_custom2.png";
                    case CustomIconColor.Teal:
                        return "teal_custom2.png";
                    case CustomIconColor.Purple:
                        return "purple_custom2.png";
                    case CustomIconColor.Blue:
                        return "blue_custom2.png";
                }
            }

            else if (icon.Contains("custom3"))
            {
                // Third custom icon set, the last of the numbered custom keys.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_custom3.png";
                    case CustomIconColor.Pink:
                        return "pink_custom3.png";
                    case CustomIconColor.Orange:
                        return "orange_custom3.png";
                    case CustomIconColor.Teal:
                        return "teal_custom3.png";
                    case CustomIconColor.Purple:
                        return "purple_custom3.png";
                    case CustomIconColor.Blue:
                        return "blue_custom3.png";
                }
            }

            else if (icon.Contains("light_switch"))
            {
                // Light switch and light timer are separate keys. A name containing both takes
                // this branch because it is tested first.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_light_switch.png";
                    case CustomIconColor.Pink:
                        return "pink_light_switch.png";
                    case CustomIconColor.Orange:
                        return "orange_light_switch.png";
                    case CustomIconColor.Teal:
                        return "teal_light_switch.png";
                    case CustomIconColor.Purple:
                        return "purple_light_switch.png";
                    case CustomIconColor.Blue:
                        return "blue_light_switch.png";
                }
            }

            else if (icon.Contains("light_timer"))
            {
                // Light timer icons, reached only when "light_switch" is absent from the name.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_light_timer.png";
                    case CustomIconColor.Pink:
                        return "pink_light_timer.png";
                    case CustomIconColor.Orange:
                        return "orange_light_timer.png";
                    case CustomIconColor.Teal:
                        return "teal_light_timer.png";
                    case CustomIconColor.Purple:
                        return "purple_light_timer.png";
                    case CustomIconColor.Blue:
                        return "blue_light_timer.png";
                }
            }

            else if (icon.Contains("_aux"))
            {
                // Auxiliary icons. This is the last key, so a name containing "_aux" together with
                // any earlier key takes the earlier branch.
                switch (color)
                {
                    case CustomIconColor.Green:
                        return "green_aux.png";
                    case CustomIconColor.Pink:
                        return "pink_aux.png";
                    case CustomIconColor.Orange:
                        return "orange_aux.png";
                    case CustomIconColor.Teal:
                        return "teal_aux.png";
                    case CustomIconColor.Purple:
                        return "purple_aux.png";
                    case CustomIconColor.Blue:
                        return "blue_aux.png";
                }
            }

            // Reached for names matching no key, and for matched names whose colour has no case.
            // For example, "home.png" with Blue is returned as "home.png".
            return icon;
        }
    }
}
