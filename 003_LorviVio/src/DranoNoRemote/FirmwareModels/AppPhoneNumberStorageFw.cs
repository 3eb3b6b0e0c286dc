/*
 * Packs a phone number of up to 24 decimal digits into three longs as 4-bit digits, eight per long
 * in the low 32 bits, and unpacks it again. The number is right-aligned: the last digit always
 * lands in the top nibble of Upper, the digits before it fill Upper downward, then Mid, then
 * Lower. Reading walks Lower, Mid and Upper from their lowest nibble up and drops leading zeros,
 * so a number starting with 0 comes back without it.
 */
namespace DranoNoRemote.FirmwareModels
{
    public class AppPhoneNumberStorageFw
    {
        public long Lower { get; set; }
        public long Mid { get; set; }
        public long Upper { get; set; }

        public string PhoneNumber
        {
            get
            {
                string str = string.Empty;
                bool forwardZeroes = true;
                for (int i = 0; i < 32; i += 4)
                {
                    byte bVal = (byte)((Lower >> i) & 0xF);
                    if (forwardZeroes == true && bVal > 0)
                        forwardZeroes = false;

                    if (forwardZeroes == false)
                        str += Convert.ToString(bVal);
                }

                for (int i = 0; i < 32; i += 4)
                {
                    byte bVal = (byte)((Mid >> i) & 0xF);
                    if (forwardZeroes == true && bVal > 0)
                        forwardZeroes = false;

                    if (forwardZeroes == false)
                        str += Convert.ToString(bVal);
                }

                for (int i = 0; i < 32; i += 4)
                {
                    byte bVal = (byte)((Upper >> i) & 0xF);
                    if (forwardZeroes == true && bVal > 0)
                        forwardZeroes = false;

                    if (forwardZeroes == false)
                        str += Convert.ToString(bVal);
                }

                return str;
            }
            set
            {
                Lower = 0;
                Mid = 0;
                Upper = 0;

                // A null value throws here. A value of more than 24 digits skips every loop and
                // leaves all three fields 0, which reads back as an empty string.
                int len = value.Length;

                if (len > 0)
                {
                    int phoneNumberDigitIndex = len - 1;
                    if (phoneNumberDigitIndex < 24)
                    {
                        while (phoneNumberDigitIndex >= 16)
                        {
                            Lower |= (value[len - phoneNumberDigitIndex - 1] - '0') << ((23 - phoneNumberDigitIndex) * 4);
                            phoneNumberDigitIndex--;
                        }
                    }
                    if (phoneNumberDigitIndex < 16)
                    {
                        while (phoneNumberDigitIndex >= 8)
                        {
                            Mid |= (value[len - phoneNumberDigitIndex - 1] - '0') << ((15 - phoneNumberDigitIndex) * 4);
                            phoneNumberDigitIndex--;
                        }
                    }
                    while (phoneNumberDigitIndex < 8 && phoneNumberDigitIndex >= 0)
                    {
                        // Example "12345": the digits go to shifts 12 through 28, giving Upper
                        // 0x54321000, which the getter reads back as 12345.
                        Upper |= (value[len - phoneNumberDigitIndex - 1] - '0') << ((7 - phoneNumberDigitIndex) * 4);
                        phoneNumberDigitIndex--;
                    }
                }
            }
        }
    }
}
