/*
 * Input for code verification with the same user and consent fields as number verification. It
 * adds the full number, the country and the platform, with no defaults set.
 */
using LorviVio.Enums;

namespace LorviVio.Models.Navigation;

internal class OtpVerificationPageNavigationModel
{
    public string UserEmail { get; set; }
    public string UserName { get; set; }
    public bool MarketingConsent { get; set; }
    public bool TechnicalBulletinsConsent { get; set; }

    public string UserFullNumber { get; set; }
    public CountryCode CountryCode { get; set; }
    public OtpPlatformEnum OtpPlatform { get; set; }
}
