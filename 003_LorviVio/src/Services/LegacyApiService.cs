/*
 * Sends JSON requests to a regional backend and picks the region from the registered user stored
 * in the database. Most wrapper methods first run SetServerUrl, or SetAccessSharingServerUrl for
 * the sharing server. These write the shared _serverEndpoint or _accessSharingServerEndpoint
 * field, which the send helpers then read, so the URL must be set before each send. The cached
 * _registeredUser is loaded lazily and refreshed when a server change event arrives. The send
 * helpers don't throw on network errors: an offline device or any caught exception gives a
 * synthetic 503 response, and exceptions are logged.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.Networking;
using LorviVio.Database;
using LorviVio.Interfaces;
using LorviVio.Models;
using LorviVio.Models.Api;
using Newtonsoft.Json;
using Prism.Events;
using System.IO;
using static System.Web.HttpUtility;
using LorviVio.Enums;
using System.Text;
using LorviVio.Models.LegacyApi;
using System.Linq;

namespace LorviVio.Services
{
    [Obsolete]
    class LegacyApiService : ILegacyApiService
    {
        readonly IDatabaseService _database;
        readonly ILoggerService _loggerService;
        /// <summary>
        /// Cached user whose Server and CountryCode choose the region. Both URL setters and the
        /// event handler share it, and it is reloaded from the database only while null or after a
        /// server change.
        /// </summary>
        RegisteredUserModel _registeredUser;
        /// <summary>
        /// Starts at the ZA endpoint, so a request sent before any SetServerUrl call goes there;
        /// each SetServerUrl call overwrites it.
        /// </summary>
        string _serverEndpoint = "https://api-za.example";
        string _accessSharingServerEndpoint = "https://sharing-za.example:4446";


        public LegacyApiService(
            IDatabaseService database,
            ILoggerService loggerService,
            IEventAggregator eventAggregator)
        {
            _database = database;
            _loggerService = loggerService;
            // Subscribing here lets a server change published elsewhere update this instance's
            // endpoint without waiting for the next request.
            eventAggregator.GetEvent<DranoNoRemote.Events.Gsm.ServerChangedEvent>().Subscribe(ServerChangedEventHandler);
        }

        void ServerChangedEventHandler()
        {
            // The work runs on the thread pool so the publisher isn't blocked. The user is
            // reloaded first because SetServerUrl reads the cache and only goes to the database
            // when it is null.
            Task.Run(async () =>
            {
                _registeredUser = await _database.GetRegisteredUserAsync();
                await SetServerUrl();
            });
        }

        public async Task<HttpResponseMessage> AddOrUpdateRemotesUser(AddOrUpdateRemotesUserApiModel addOrUpdateRemotesUserApiModel)
        {
            // Wrappers refresh the endpoint and then call the string overload of SendPostAsync,
            // which doesn't set the URL itself.
            await SetServerUrl();
            var content = JsonConvert.SerializeObject(addOrUpdateRemotesUserApiModel);
            return await SendPostAsync("AddOrUpdateRemotesUser", content, timeoutSeconds: 15);
        }

        public async Task<HttpResponseMessage> AddOrUpdateRemotesUserV2(AddOrUpdateRemotesUserV2ApiModel addOrUpdateRemotesUserV2ApiModel)
        {
            await SetServerUrl();
            var content = JsonConvert.SerializeObject(addOrUpdateRemotesUserV2ApiModel);
            return await SendPostAsync("AddOrUpdateRemotesUserUpdated", content, timeoutSeconds: 15);
        }

        public async Task<HttpResponseMessage> RemoveRemotesUser(RemoveRemotesUserApiModel removeRemotesUserApiModel)
        {
            await SetServerUrl();
            var content = JsonConvert.SerializeObject(removeRemotesUserApiModel);
            return await SendPostAsync("RemoveRemotesUser", content, timeoutSeconds: 15);
        }

        public async Task<HttpResponseMessage> UpdateUserPlayerId(UpdateUserPlayerIdApiModel updateUserPlayerIdApiModel)
        {
            await SetServerUrl();
            var content = JsonConvert.SerializeObject(updateUserPlayerIdApiModel);
            return await SendPostAsync("UpdateUserPlayerId", content, timeoutSeconds: 15);
        }

        public async Task<HttpResponseMessage> AddOrUpdateAppleSignInUserInfo(AddOrUpdateAppleSignInUserInfoApiModel addOrUpdateAppleSignInUserInfoApiModel)
        {
            // Apple sign-in calls always go to the ZA endpoint whatever the user's region. This
            // also leaves _serverEndpoint on ZA until the next SetServerUrl call without forceZa.
            await SetServerUrl(forceZa: true);
            var content = JsonConvert.SerializeObject(addOrUpdateAppleSignInUserInfoApiModel);
            return await SendPostAsync("AddOrUpdateAppleSignInUserInfo", content, timeoutSeconds: 15);
        }

        public async Task<HttpResponseMessage> RemoveAppleSignInUserInfo(RemoveAppleSignInUserInfoApiModel removeAppleSignInUserInfoApiModel)
        {
            await SetServerUrl(forceZa: true);
            var content = JsonConvert.SerializeObject(removeAppleSignInUserInfoApiModel);
            return await SendPostAsync("RemoveAppleSignInUserInfo", content, timeoutSeconds: 15);
        }

        public async Task<GetAppleSignInUserInfoResponseApiModel> GetAppleSignInUserInfo(GetAppleSignInUserInfoRequestApiModel getAppleSignInUserInfoRequestApiModel)
        {
            await SetServerUrl(forceZa: true);
            var queryString = GetQueryString(getAppleSignInUserInfoRequestApiModel);
            var httpResponse = await SendGetAsync("GetAppleSignInUserInfo", queryString);
            // Any non-success status, including the synthetic 503 for offline or failed sends,
            // gives null.
            if (httpResponse.IsSuccessStatusCode)
            {
                var responseContent = await httpResponse.Content.ReadAsStringAsync();
                try
                {
                    return JsonConvert.DeserializeObject<GetAppleSignInUserInfoResponseApiModel>(responseContent);
                }
                catch
                {
                    // Fallback for a body that is a JSON string wrapping the JSON object: the
                    // first pass unwraps the string and the second builds the model. If this also
                    // fails, the exception reaches the caller.
                    return JsonConvert.DeserializeObject<GetAppleSignInUserInfoResponseApiModel>(
                        JsonConvert.DeserializeObject<string>(responseContent));
                }
            }

            return null;
        }

        /// <summary>
        /// Object overload: sets the endpoint and serializes the model, then delegates to the
        /// string overload.
        /// </summary>
        public async Task<HttpResponseMessage> SendPostAsync(string controller, object modelToSend, string endpoint = "", int timeoutSeconds = 15)
        {
            await SetServerUrl();
            var content = JsonConvert.SerializeObject(modelToSend);
            return await SendPostAsync(controller, content, endpoint, timeoutSeconds);
        }

        /// <summary>
        /// Uses _serverEndpoint as it stands, so a direct caller of this overload must have set it
        /// first. The URL is the server base, then /api/, the controller, a slash and the endpoint
        /// argument; with the default empty endpoint it ends in a slash, e.g.
        /// /api/RemoveRemotesUser/.
        /// </summary>
        public async Task<HttpResponseMessage> SendPostAsync(string controller, string content, string endpoint = "", int timeoutSeconds = 15)
        {
            try
            {
                // Offline is checked up front so no request is attempted; the caller sees the same
                // 503 as for a thrown exception.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
                }

                using (var client = new HttpClient())
                {
                    // Exceeding timeoutSeconds makes SendAsync throw, and the catch turns that
                    // into a 503.
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
                    HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, $"{_serverEndpoint}/api/{controller}/{endpoint}");
                    HttpContent httpContent = new StringContent(content, Encoding.UTF8, "application/json");
                    httpRequestMessage.Content = httpContent;
                    return await client.SendAsync(httpRequestMessage);
                }
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("WebApiService.SendPostAsync", ex);
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
        }

        public async Task<HttpResponseMessage> SendAccessSharingPostAsync(string controller, object modelToSend, string endpoint = "", int timeoutSeconds = 15)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
                }

                // Unlike the main post, the sharing URL is resolved inside the try, so a database
                // failure while loading the user is also logged and returned as 503.
                await SetAccessSharingServerUrl();
                var content = JsonConvert.SerializeObject(modelToSend);

                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
                    HttpRequestMessage httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, $"{_accessSharingServerEndpoint}/api/{controller}/{endpoint}");
                    HttpContent httpContent = new StringContent(JsonConvert.SerializeObject(modelToSend), Encoding.UTF8, "application/json");
                    httpRequestMessage.Content = httpContent;
                    return await client.SendAsync(httpRequestMessage);
                }
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("WebApiService.SendPostAsync", ex);
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
        }

        /// <summary>
        /// No timeout is set here, so the HttpClient default applies. The query string follows a
        /// question mark directly after the controller, with no trailing path segment.
        /// </summary>
        async Task<HttpResponseMessage> SendGetAsync(string controller, string queryString)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
                }

                using (var client = new HttpClient())
                {
                    var requestUrl = $"{_serverEndpoint}/api/{controller}?{queryString}";
                    return await client.GetAsync(new Uri(string.Format(requestUrl)));
                }
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("WebApiService.SendGetAsync", ex);
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
        }

        public async Task<HttpResponseMessage> DownloadToFile(string controller, object apiRequestModel, string fileName, string relativePath = "")
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
                }

                bool success = false;

                using (var writer = new MemoryStream())
                {
                    using (HttpClient client = new HttpClient())
                    {
						_ = $"{_serverEndpoint}/api/{controller}?{GetQueryString(apiRequestModel)}";
                    }
                }

                if (success)
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.OK);
                }
                else
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
                }
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("WebApiService.DownloadToFile", ex);
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
        }

        public async Task<HttpResponseMessage> DownloadToMemoryStream(string controller, object apiRequestModel, MemoryStream memoryStreamToSaveTo)
        {
            try
            {
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
                }

                bool success = false;
                using (HttpClient client = new HttpClient())
                {
                    _ = $"{_serverEndpoint}/api/{controller}?{GetQueryString(apiRequestModel)}";
                }

                if (success)
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.OK);
                }
                else
                {
                    return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
                }
            }
            catch (Exception ex)
            {
                _loggerService?.LogException("WebApiService.DownloadToFile", ex);
                return new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable);
            }
        }

        /// <summary>
        /// Resolves the main endpoint in this order: forced ZA, then no stored user (ZA), then the
        /// user's Server, which is derived from the country code and saved when it is still None.
        /// </summary>
        async Task SetServerUrl(bool forceZa = false)
        {
            if (forceZa == true)
            {
                _serverEndpoint = "https://api-za.example";
                return;
            }

            if (_registeredUser == null)
            {
                _registeredUser = await _database.GetRegisteredUserAsync();
                if (_registeredUser == null)
                {
                    _serverEndpoint = "https://api-za.example";
                    return;
                }
            }

            // A region is chosen once and persisted, so later calls skip this branch. For example,
            // CountryCode NZ with Server None becomes Au, is saved, and maps to the AU endpoint;
            // any country other than AU or NZ becomes Sa.
            if (_registeredUser.Server == ServerSelectionEnum.None)
            {
                switch (_registeredUser.CountryCode)
                {
                    case CountryCode.AU:
                    case CountryCode.NZ:
                        _registeredUser.Server = ServerSelectionEnum.Au;
                        break;
                    default:
                        _registeredUser.Server = ServerSelectionEnum.Sa;
                        break;
                }
                await _database.AddOrUpdateRegisteredUserAsync(_registeredUser);
            }

            // Only Au selects the AU endpoint; Sa and any other value fall to ZA.
            switch (_registeredUser.Server)
            {
                case ServerSelectionEnum.Au:
                    _serverEndpoint = "https://api-au.example";
                    break;
                default:
                    _serverEndpoint = "https://api-za.example";
                    break;
            }
        }

        /// <summary>
        /// Applies the same region logic as SetServerUrl without the forceZa option and writes the
        /// sharing endpoint instead. Both methods share _registeredUser, so a region derived by
        /// either one is seen by the other.
        /// </summary>
        async Task SetAccessSharingServerUrl()
        {
            if (_registeredUser == null)
            {
                _registeredUser = await _database.GetRegisteredUserAsync();
                if (_registeredUser == null)
                {
                    _accessSharingServerEndpoint = "https://sharing-za.example:4446";
                    return;
                }
            }

            if (_registeredUser.Server == ServerSelectionEnum.None)
            {
                switch (_registeredUser.CountryCode)
                {
                    case CountryCode.AU:
                    case CountryCode.NZ:
                        _registeredUser.Server = ServerSelectionEnum.Au;
                        break;
                    default:
                        _registeredUser.Server = ServerSelectionEnum.Sa;
                        break;
                }
                await _database.AddOrUpdateRegisteredUserAsync(_registeredUser);
            }

            switch (_registeredUser.Server)
            {
                case ServerSelectionEnum.Au:
                    _accessSharingServerEndpoint = "https://sharing-au.example:4446";
                    break;
                default:
                    _accessSharingServerEndpoint = "https://sharing-za.example:4446";
                    break;
            }
        }

        /// <summary>
        /// Builds a query string from the model's public properties by reflection. It skips null
        /// values, lowers the first letter of each name and URL-encodes each value's ToString text.
        /// For example, UserId = 42 and Email = null give userId=42. A model with no non-null
        /// properties gives an empty string, and a null model throws.
        /// </summary>
        public string GetQueryString(object apiModel)
        {
            var properties = from p in apiModel.GetType().GetProperties()
                             where p.GetValue(apiModel, null) != null
                             select ToLowerFirstChar(p.Name) + "=" + UrlEncode(p.GetValue(apiModel, null).ToString());
            return string.Join("&", properties.ToArray());
        }


        string ToLowerFirstChar(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // The rest of the name is kept as is, so AppleId becomes appleId; null or empty input
            // is returned unchanged above.
            var newChar = char.ToLower(input[0]);
            return newChar + input[1..];
        }
    }
}
