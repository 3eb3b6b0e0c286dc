/*
 * String helpers for decoding Base64 text as UTF-8 and for checking digit-only text.
 */
using System;
using System.Linq;
using System.Text;

namespace LorviVio.Utilities.Extensions
{
    internal static class StringExtensions
    {
        public static string DecodeBase64String(this string self)
        {
            if (string.IsNullOrEmpty(self))
            {
                return string.Empty;
            }
            
            // Convert.FromBase64String throws a FormatException for input that is not valid
            // Base64.
            byte[] data = Convert.FromBase64String(self);
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Checks if the string is numeric.
        /// </summary>
        public static bool IsNumeric(this string field)
        {
            // Every dot is removed first, so "1.2.3" passes. An empty or all-dot string also
            // passes because All is true for no characters, and Char.IsDigit also accepts
            // non-ASCII Unicode digits.
            field = field.Replace(".", "");
            return field.All(Char.IsDigit);
        }        
    }
}
