/*
 * Input for number verification holding the user's email, name and consent choices. The number
 * defaults to empty and the country to CountryCode.ZA.
 */
using LorviVio.Enums;

namespace LorviVio.Models.Navigation;

internal class NumberVerificationPageNavigationModel
{
    public string UserEmail { get; set; }
    public string UserName { get; set; }
    public bool MarketingConsent { get; set; }
    public bool TechnicalBulletinsConsent { get; set; }
    public string UserNumber { get; set; } = "";
    public CountryCode CountryCode { get; set; } = CountryCode.ZA;
}
