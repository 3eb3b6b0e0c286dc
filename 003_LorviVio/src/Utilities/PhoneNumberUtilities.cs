using EnumsNET;
using LorviVio.Attributes;
using LorviVio.Enums;

namespace LorviVio.Utilities;

/// <summary>
/// Country code forms of the CountryCode enum; PhoneNumberService builds its country list from the same
/// attributes.
/// </summary>
public static class PhoneNumberUtilities
{
    /// <summary>
    /// The dialling prefix with its "+", e.g. "+27".
    /// </summary>
    public static string GetCountryCodeNumeric(CountryCode countryCode) =>
        countryCode.GetAttributes()?.Get<ExtendedDescription>()?.Description ?? "";

    /// <summary>
    /// The two-letter code, e.g. "ZA".
    /// </summary>
    public static string GetCountryCodeAbbreviation(CountryCode countryCode) => countryCode.ToString();

    /// <summary>
    /// The number without its dialling prefix; a number without the prefix is returned as it is.
    /// </summary>
    public static string RemoveCountryCode(string phoneNumber, CountryCode countryCode)
    {
        var countryCodeNumeric = GetCountryCodeNumeric(countryCode);
        return countryCodeNumeric != "" && phoneNumber?.StartsWith(countryCodeNumeric) == true
            ? phoneNumber.Substring(countryCodeNumeric.Length)
            : phoneNumber;
    }
}
