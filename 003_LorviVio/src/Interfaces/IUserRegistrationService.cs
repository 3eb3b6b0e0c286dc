/*
 * Declares operations that create, update, fetch and delete the registered user, force
 * re-registration, and split phone numbers.
 */
using LorviVio.Enums;
using LorviVio.Models;

namespace LorviVio.Interfaces
{
    public interface IUserRegistrationService
    {
        /// <summary>
        /// Unlike the update methods, this returns void, so callers cannot await its completion.
        /// </summary>
        void RegisterUser(string number, CountryCode countryCode, string name, string email, bool marketingConsent, bool technicalBulletinConsent);

        Task DeleteRegisteredUser();

        void ForceReregistration();

        Task UpdateRegisteredUser(string number, CountryCode countryCode, string name, string email, bool marketingConsent, bool technicalBulletinConsent);

        Task<bool> AddOrUpdateApiUserAsync(string number, CountryCode countryCode, string name, string email, bool marketingConsent, bool technicalBulletinConsent);

        Task<RegisteredUserModel> GetUserAsync();

        /// <summary>
        /// Splits a phone number into three long values returned as a tuple.
        /// </summary>
        Tuple<long, long, long> GetPhoneNumberParts(string phoneNumber);


    }
}
