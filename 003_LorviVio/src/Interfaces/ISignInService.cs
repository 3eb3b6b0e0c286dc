/*
 * Google legacy sign-in and Apple sign-in behind one contract, with Apple availability exposed as
 * a property.
 */
using System.Threading.Tasks;
using LorviVio.Models;
using LorviVio.Models.GoogleSignin;

namespace LorviVio.Interfaces;

public interface ISignInService
{
    Task<CustomGoogleResponse> GoogleLegacySignInAsync();

    bool AppleIsAvailable { get; }
    Task<AppleAccount> AppleSignInAsync();
}
