using LorviVio.Enums;

namespace LorviVio.Models;

/// <summary>
/// One country of the phone number pickers, with its dialling code (e.g. "27").
/// </summary>
public class CountryModel
{
    public CountryCode CountryCode { get; set; }
    public string CountryName { get; set; }
    public string PhoneCode { get; set; }
}
