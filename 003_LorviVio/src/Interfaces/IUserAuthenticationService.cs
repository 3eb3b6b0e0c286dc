/*
 * Declares user authentication by request type, PIN changes, storing and reading the
 * configuration, and a biometrics check; being internal, it is visible only inside this assembly.
 */
using LorviVio.Enums.Security;
using LorviVio.Models.Security;

namespace LorviVio.Interfaces
{
    internal interface IUserAuthenticationService
    {
        Task<UserAuthenticationResultModel> AuthenticateUser(AuthenticationRequestTypeEnum authenticationRequestType);

        Task<UserAuthenticationResultModel> ChangePin();

        Task<UserAuthenticationResultModel> SetAuthenticationConfiguration(UserAuthenticationModel authenticationModel);

        Task<UserAuthenticationModel> GetAuthenticationConfiguration();

        Task<bool> IsBiometricsAvailable();

    }
}
