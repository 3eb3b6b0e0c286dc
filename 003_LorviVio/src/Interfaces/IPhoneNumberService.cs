/*
 * Phone number helpers: list countries, strip a national trunk prefix, convert to international
 * form from a numeric code string or a CountryCode, estimate a country code, and trim a number.
 */
using LorviVio.Enums;
using LorviVio.Models;
using System.Collections.Generic;

namespace LorviVio.Interfaces;

public interface IPhoneNumberService
{
    List<CountryModel> GetCountryModels();

    string RemoveNationalTrunkPrefix(string phoneNumber, string countryCodeNumeric);

    string ToInternationalNumber(string phoneNumber, string countryCodeNumeric);

    string ToInternationalNumber(string phoneNumber, CountryCode countryCode);

    string EstimateCountryCodeFromPhoneNumber(string phoneNumber, List<CountryModel> countryModels);

    string TrimPhoneNumber(string phoneNumber);
}
