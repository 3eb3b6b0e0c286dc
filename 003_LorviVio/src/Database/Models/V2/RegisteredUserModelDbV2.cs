/*
 * Stores a registered user's phone number, country code, name, email, consent flags and chosen
 * server. Update copies all seven non-key columns onto an existing row.
 */
using LorviVio.Enums;
using SQLite;


namespace LorviVio.Database.Models.V2
{
    public class RegisteredUserModelDbV2
    {
        //SQLite settings
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Number { get; set; }

        /// <summary>
        /// CountryCode is an int here, while UserModelDbV2 stores CountryCode as a string, so
        /// moving values between the two needs a conversion.
        /// </summary>
        public int CountryCode { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public bool MarketingConsent { get; set; }

        public bool TechnicalBulletinConsent { get; set; }

        public ServerSelectionEnum Server { get; set; }

        //constructor
        public RegisteredUserModelDbV2()
        {
        }

        //update
        public static void Update(RegisteredUserModelDbV2 source, RegisteredUserModelDbV2 destination)
        {
            //data
            destination.Number = source.Number;
            destination.CountryCode = source.CountryCode;
            destination.Name = source.Name;
            destination.Email = source.Email;
            // Consent flags are copied as they are, false included, so an update can clear consent
            // that the destination had recorded.
            destination.MarketingConsent = source.MarketingConsent;
            destination.TechnicalBulletinConsent = source.TechnicalBulletinConsent;
            destination.Server = source.Server;
        }
    }
}
