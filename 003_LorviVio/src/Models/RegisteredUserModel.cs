using LorviVio.Enums;

namespace LorviVio.Models;

/// <summary>
/// The registered user of this app. The fields are those of RegisteredUserModelDbV2, which stores
/// the country code as its number.
/// </summary>
public class RegisteredUserModel
{
    public int Id { get; set; }
    public string Number { get; set; }
    public CountryCode CountryCode { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public bool MarketingConsent { get; set; }
    public bool TechnicalBulletinConsent { get; set; }
    public ServerSelectionEnum Server { get; set; }
}
