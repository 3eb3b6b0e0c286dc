/*
 * Stores the registered user's phone number, name, email, consent flags and selected server.
 * CountryCode is an int here, unlike the string in UserModelDb.
 */
using LorviVio.Enums;
using SQLite;

namespace LorviVio.Database.Models.V1;

public class RegisteredUserModelDb
{
    [PrimaryKey] [AutoIncrement] public int Id { get; set; }

    public string Number { get; set; }
    public int CountryCode { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public bool MarketingConsent { get; set; }
    public bool TechnicalBulletinConsent { get; set; }
    public ServerSelectionEnum Server { get; set; }

    /// <summary>
    /// Overwrites every field except Id on the existing destination, so the consent flags always
    /// follow the source.
    /// </summary>
    public static void Update(RegisteredUserModelDb source, RegisteredUserModelDb destination)
    {
        destination.Number = source.Number;
        destination.CountryCode = source.CountryCode;
        destination.Name = source.Name;
        destination.Email = source.Email;
        destination.MarketingConsent = source.MarketingConsent;
        destination.TechnicalBulletinConsent = source.TechnicalBulletinConsent;
        destination.Server = source.Server;
    }
}
