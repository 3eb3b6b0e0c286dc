/*
 * Converts registered-user details between the app model and the V2 database record, copying
 * fields directly except the country code, which is an enum in the model and an int in storage.
 */
using LorviVio.Database.Models.V2;
using LorviVio.Enums;
using LorviVio.Models;

namespace LorviVio.Database.Mappers;

public static class RegisteredUserModelMapper
{
    /// <summary>
    /// The int-to-enum cast does not check the value, so a stored number with no named member still
    /// loads without error and keeps that number.
    /// </summary>
    public static RegisteredUserModel FromDb(RegisteredUserModelDbV2 registeredUserModelDb) => new()
    {
        Id = registeredUserModelDb.Id,
        CountryCode = (CountryCode)registeredUserModelDb.CountryCode,
        Number = registeredUserModelDb.Number,
        Name = registeredUserModelDb.Name,
        Email = registeredUserModelDb.Email,
        MarketingConsent = registeredUserModelDb.MarketingConsent,
        TechnicalBulletinConsent = registeredUserModelDb.TechnicalBulletinConsent,
        Server = registeredUserModelDb.Server
    };

    public static RegisteredUserModelDbV2 ToDb(RegisteredUserModel registeredUserModel) => new()
    {
        Id = registeredUserModel.Id,
        CountryCode = (int)registeredUserModel.CountryCode,
        Number = registeredUserModel.Number,
        Name = registeredUserModel.Name,
        Email = registeredUserModel.Email,
        MarketingConsent = registeredUserModel.MarketingConsent,
        TechnicalBulletinConsent = registeredUserModel.TechnicalBulletinConsent,
        Server = registeredUserModel.Server
    };
}
