/*
 * Builds the selectable country list from the CountryCode enum's attributes and turns typed phone
 * numbers into international form. Numbers are first reduced to digits and plus signs, then any
 * national trunk prefix is removed and the dialling code is prepended.
 */
using System.Text.RegularExpressions;
using LorviVio.Attributes;
using LorviVio.Enums;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Utilities;
using Syncfusion.Maui.DataSource.Extensions;

using EnumsNET;

namespace LorviVio.Services;

class PhoneNumberService : IPhoneNumberService
{
    public List<CountryModel> GetCountryModels()
    {
        try
        {
            // The country name comes from the Description attribute and the dialling code from
            // ExtendedDescription, and missing values become empty strings. Sorting by code length
            // puts shorter codes first, which decides the match EstimateCountryCodeFromPhoneNumber
            // finds.
            return Enum.GetValues(typeof(CountryCode))
                .ToList<CountryCode>()
                .Select(countryCodeEnum =>
                {
                    string countryName = countryCodeEnum.AsString(EnumFormat.Description) ?? "";
                    string? phoneCode = countryCodeEnum.GetAttributes()?.Get<ExtendedDescription>()?.Description;
                    return new CountryModel
                    {
                        CountryName = countryName,
                        CountryCode = countryCodeEnum,
                        PhoneCode = phoneCode ?? ""
                    };
                })
                .OrderBy(x => x.PhoneCode.Length)
                .ToList();

        }
        catch (Exception)
        {
            // Any failure while reading the enum or its attributes yields an empty list instead of
            // an exception.
            return new List<CountryModel>();
        }
    }
    
    public string RemoveNationalTrunkPrefix(string phoneNumber, string countryCodeNumeric)
    {
        // Numbers that already carry the code, or are shorter than three characters, are returned
        // untouched.
        if (phoneNumber.StartsWith(countryCodeNumeric) || phoneNumber.Length < 3) return phoneNumber;

        if (countryCodeNumeric.Equals("+52")
            && phoneNumber.StartsWith("01"))
            return phoneNumber.Substring(2);
        
        if (countryCodeNumeric.Equals("+976"))
            if(phoneNumber.StartsWith("01") || phoneNumber.StartsWith("02"))
                return phoneNumber.Substring(2);
        
        if (countryCodeNumeric.Equals("+36")
            && phoneNumber.StartsWith("06"))
            return phoneNumber.Substring(2);
        
        // Otherwise a single leading zero is dropped, except for these four codes, whose numbers
        // keep it. For example, "0821234567" with "+27" becomes "821234567", while with "+39" it
        // stays as it is.
        if (!countryCodeNumeric.Equals("+39")
            && !countryCodeNumeric.Equals("+378")
            && !countryCodeNumeric.Equals("+379")
            && !countryCodeNumeric.Equals("+225")
            && phoneNumber.StartsWith("0")) return phoneNumber.Substring(1);
        
        return phoneNumber;
    }

    public string ToInternationalNumber(string phoneNumber, string countryCodeNumeric)
    {
        if (phoneNumber.StartsWith(countryCodeNumeric)) return phoneNumber;
        // For example, "0821234567" with "+27" gives "+27821234567".
        return countryCodeNumeric + RemoveNationalTrunkPrefix(phoneNumber, countryCodeNumeric);
    }
    
    public string ToInternationalNumber(string phoneNumber, CountryCode countryCode)
    {
        string countryCodeNumeric = PhoneNumberUtilities.GetCountryCodeNumeric(countryCode);
        return ToInternationalNumber(phoneNumber, countryCodeNumeric);
    }

    public string EstimateCountryCodeFromPhoneNumber(string phoneNumber, List<CountryModel> countryModels)
    {
        // The match is a substring found anywhere in the number, and the first model in list order
        // wins; models with no code are skipped, and an empty string means no match.
        CountryModel? countryModelResult = countryModels.FirstOrDefault(x => x.PhoneCode != "" && phoneNumber.Contains(x.PhoneCode));
        return countryModelResult is not null ? countryModelResult.PhoneCode : string.Empty;
    }

    public string TrimPhoneNumber(string phoneNumber)
    {
        phoneNumber = phoneNumber.Trim();
        
        //strips out space between numbers, parentheses, dashes, periods
        return Regex.Replace(phoneNumber, @"[^0-9+]", "");
    }
}
