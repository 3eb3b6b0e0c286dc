/*
 * Apple sign-in contract: read a user id's credential state, sign in, and report availability
 * through IsAvailable.
 */
using LorviVio.Models;
using System.Threading.Tasks;
using LorviVio.Enums;

namespace LorviVio.Interfaces;

public interface IAppleSignInService
{
    Task<AppleSignInCredentialState> GetCredentialStateAsync(string userId);
    Task<AppleAccount> SignInAsync();

    bool IsAvailable { get; }
}
