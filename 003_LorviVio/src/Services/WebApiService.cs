/*
 * Sends JSON POST requests to a fixed server at {base}/api/{controller}/{endpoint}, using one
 * disposable HttpClient per call. With no Internet access, or when sending throws, a locally built
 * 503 ServiceUnavailable response is returned. Callers therefore learn of a failure only from the
 * status code. The authenticated variant adds an x-api-key header.
 */
using LorviVio.Interfaces;
using LoggerService = LorviVio.Services.LoggerService;

namespace LorviVio.Services
{
    internal class WebApiService : IWebApiService
    {
        #region Properties

        readonly string _serverEndpoint;
        readonly string _apiKey;
        public string _apiKeyHeaderName;
        ILoggerService _loggerService;

        #endregion

        #region PublicMethods
        
        public WebApiService(ILoggerService loggerService)
        {
            _loggerService = loggerService;
            _serverEndpoint = "http://localendpoint";
            _apiKeyHeaderName = "x-api-key";
            _apiKey = "invalidapikey";
        }

        /// <summary>
        /// An empty endpoint leaves a trailing slash; e.g. controller "users" gives .../api/users/.
        /// The default timeout is 5 seconds.
        /// </summary>
        public async Task<HttpResponseMessage> SendPostAsync(string controller, string content, string endpoint = "", int timeoutSeconds = 5,
            bool secureRequest = true)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using var client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
                    var request = new HttpRequestMessage(HttpMethod.Post, $"{_serverEndpoint}/api/{controller}/{endpoint}");
                    request.Content = new StringContent(content, System.Text.Encoding.UTF8, "application/json");
                    // SendAsync with the default completion option buffers the body before
                    // returning, so the response stays readable after the client is disposed.
                    return await client.SendAsync(request);
                }

                return new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.ServiceUnavailable };
            }
            catch (Exception ex)
            {
                // HttpClient signals a timeout by throwing, so a slow server also ends up here as
                // a 503.
                _loggerService?.LogException("WebApiService.SendPostAsync", ex);
                return new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.ServiceUnavailable };
            }
        }

        /// <summary>
        /// Same request as SendPostAsync plus the key header, with a 15-second default timeout.
        /// </summary>
        public async Task<HttpResponseMessage> SendAuthenticatedPostAsync(string controller, string content, string endpoint = "", int timeoutSeconds = 15)
        {
            try
            {
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    using var client = new HttpClient();
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
                    var request = new HttpRequestMessage(HttpMethod.Post, $"{_serverEndpoint}/api/{controller}/{endpoint}");
                    request.Headers.Add("x-api-key", _apiKey);
                    request.Content = new StringContent(content, System.Text.Encoding.UTF8, "application/json");
                    return await client.SendAsync(request);
                }
                return new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.ServiceUnavailable };
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("WebApiService.SendAuthenticatedPostAsync", ex);
                return new HttpResponseMessage { StatusCode = System.Net.HttpStatusCode.ServiceUnavailable };
            }
        }
        #endregion
    }
}
