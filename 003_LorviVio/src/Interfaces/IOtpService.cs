/*
 * Internal OTP contract: request a code over a chosen channel and verify it. A persisted cooldown
 * can be read as an int or cleared, and an obsolete registration call remains.
 */
using System.Threading.Tasks;
using LorviVio.Enums;

namespace LorviVio.Interfaces;

interface IOtpService
{
    Task<bool> RequestOtp(string number, OtpPlatformEnum channel);

    Task<bool> VerifyOtp(string phoneNumber, string userOtp);

    [System.Obsolete]
    Task<bool> RegisterDevice(string completedNumber, CountryCode countryCode, string email, string name, bool marketingConsent, bool technicalBulletinConsent);

    int CheckPersistedCooldown();

    void ClearCooldown();
}
