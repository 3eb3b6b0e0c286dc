/*
 * Sends an authenticated POST with an empty body through the web API service to authenticate the
 * API key, and discards the response.
 */
using LorviVio.Interfaces;

namespace LorviVio.Services
{
    public class ApiKeyAuthenticationService : IApiKeyAuthenticationService
	{
        readonly IWebApiService _WebApiService;

        public ApiKeyAuthenticationService(IWebApiService webApiService)
        {
            _WebApiService = webApiService;
        }

        public async Task AuthenticateApiKey()
        {
            _= await _WebApiService.SendAuthenticatedPostAsync("AuhtenticateApiKey", "", "AuthenticateApiKeyEndpoint", 15);
		}
    }
}
