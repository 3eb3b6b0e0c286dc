/*
 * Builds AdminModel objects from two firmware admin structures. It turns fixed-size, NUL-padded
 * ASCII byte arrays into trimmed strings and unpacks a phone number stored as packed digits. Both
 * public mappers share MapPhoneNumberFromFw, so any change to the phone decoding affects both
 * structure types.
 */
using LorviVio.Firmware.Structures;
using LorviVio.Models;
using System.Text;

namespace LorviVio.Mappers
{
    internal static class AdminMapper
    {
        /// <summary>
        /// Fills every text field of the model. Trim('\0') strips NUL padding from both ends, and
        /// Encoding.ASCII turns any byte above 127 into '?'. Although the return type is nullable,
        /// this method always returns a new object.
        /// </summary>
        public static AdminModel? MapFromDxFw(AppPhoneAdmin adminFw)
        {
            return new AdminModel
            {
                Name = Encoding.ASCII.GetString(adminFw.name).Trim('\0'),
                Flags = adminFw.flags,
                PhoneNumber = MapPhoneNumberFromFw(adminFw.phoneNumber),
                LastConnected = Encoding.ASCII.GetString(adminFw.lastConnected).Trim('\0'),
                CompanyName = Encoding.ASCII.GetString(adminFw.companyName).Trim('\0'),
                PhoneNumber1 = Encoding.ASCII.GetString(adminFw.phoneNumber1).Trim('\0'),
                PhoneNumber2 = Encoding.ASCII.GetString(adminFw.phoneNumber2).Trim('\0'),
                Email = Encoding.ASCII.GetString(adminFw.email).Trim('\0'),
                Website = Encoding.ASCII.GetString(adminFw.website).Trim('\0'),
            };
        }

        /// <summary>
        /// This structure has only a name, flags and a phone number, so the other AdminModel text
        /// fields keep their defaults.
        /// </summary>
        public static AdminModel? MapFromSdoFw(AppMobileAdmin adminFw)
        {
            return new AdminModel
            {
                Name = Encoding.ASCII.GetString(adminFw.name).Trim('\0'),
                Flags = adminFw.flags,
                PhoneNumber = MapPhoneNumberFromFw(adminFw.phoneNumber),
            };
        }

        /// <summary>
        /// Reads the first 12 bytes as three 32-bit words in platform byte order and writes each
        /// word's 4-bit nibbles, lowest first, as decimal digits. On a little-endian machine the
        /// byte 0x21 therefore yields "12". BitConverter throws if the array has fewer than 12
        /// bytes.
        /// </summary>
        private static string MapPhoneNumberFromFw(byte[] bytes)
        {
            var part1 = BitConverter.ToUInt32(bytes, 0);
            var part2 = BitConverter.ToUInt32(bytes, 4);
            var part3 = BitConverter.ToUInt32(bytes, 8);

            var phoneNumber = string.Empty;

            // All three loops share this flag, so only the zero nibbles before the first non-zero
            // digit of the whole 24-nibble field are dropped. Zeros after that digit are kept, and
            // an all-zero field returns an empty string.
            bool stillZero = true;

            byte currentValue;

            for (int i = 0; i < 32; i += 4)
            {
                currentValue = (byte)((part1 >> i) & 0xf);

                if (stillZero && currentValue > 0)
                {
                    stillZero = false;
                }

                if (!stillZero)
                {
                    phoneNumber += Convert.ToString(currentValue);
                }
            }

            for (int i = 0; i < 32; i += 4)
            {
                currentValue = (byte)((part2 >> i) & 0xf);

                if (stillZero && currentValue > 0)
                {
                    stillZero = false;
                }

                if (!stillZero)
                {
                    phoneNumber += Convert.ToString(currentValue);
                }
            }

            for (int i = 0; i < 32; i += 4)
            {
                currentValue = (byte)((part3 >> i) & 0xf);

                if (stillZero && currentValue > 0)
                {
                    stillZero = false;
                }

                if (!stillZero)
                {
                    phoneNumber += Convert.ToString(currentValue);
                }
            }

            return phoneNumber;
        }
    }
}
