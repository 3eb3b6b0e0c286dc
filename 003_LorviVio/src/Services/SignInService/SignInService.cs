/*
 * Runs Google sign-in through the Google client plugin and copies its status, message, email and
 * name into the app's own response type. Any exception becomes an Error response that carries the
 * exception's message and no user data.
 */
using Android.App;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.GoogleSignin;
using Plugin.GoogleClient.MAUI;

namespace LorviVio.Services.SignInService;

internal class SigninService : ISignInService
{
   public async Task<CustomGoogleResponse> GoogleLegacySignInAsync()
   {
      try
      {
         var response = await CrossGoogleClient.Current.LoginAsync();

         // If the plugin returns no Data, reading Email throws, and the catch turns that into an
         // Error response.
         var result = new CustomGoogleResponse
         {
            Status = response.Status.ToString(),
            Message = response.Message,
            Data = new CustomGoogleUser
            {
               Email = response.Data.Email,
               Name = response.Data.Name,
            }
         };

         return result;
      }
      catch (Exception ex)
      {
         CustomGoogleResponse response = new CustomGoogleResponse()
         {
            Status = GoogleActionStatus.Error.ToString(),
            Message = ex.Message,
            Data = null,
         };

         return response;
      }
   }

   public bool AppleIsAvailable { get; }

   /// <summary>
   /// Sign in with Apple is never available here (AppleIsAvailable is false), so no account comes back.
   /// </summary>
   public Task<AppleAccount> AppleSignInAsync() => Task.FromResult<AppleAccount>(null);
}
