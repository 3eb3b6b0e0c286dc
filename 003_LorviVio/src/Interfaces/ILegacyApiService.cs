/*
 * HTTP contract marked Obsolete, so every use of it is flagged. Most calls post an API model and
 * return the raw HttpResponseMessage, which leaves status handling to the caller.
 * GetAppleSignInUserInfo returns a response model instead, and downloads go either to a named file
 * or into a MemoryStream the caller supplies.
 */
using LorviVio.Models.Api;
using LorviVio.Models.LegacyApi;
using System.Net.Http;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

[System.Obsolete]
public interface ILegacyApiService
{
    Task<HttpResponseMessage> AddOrUpdateRemotesUser(AddOrUpdateRemotesUserApiModel addOrUpdateRemotesUserApiModel);

    Task<HttpResponseMessage> AddOrUpdateRemotesUserV2(AddOrUpdateRemotesUserV2ApiModel addOrUpdateRemotesUserV2ApiModel);

    Task<HttpResponseMessage> RemoveRemotesUser(RemoveRemotesUserApiModel removeRemotesUserApiModel);

    Task<HttpResponseMessage> AddOrUpdateAppleSignInUserInfo(AddOrUpdateAppleSignInUserInfoApiModel addOrUpdateAppleSignInUserInfoApiModel);

    Task<HttpResponseMessage> RemoveAppleSignInUserInfo(RemoveAppleSignInUserInfoApiModel removeAppleSignInUserInfoApiModel);

    Task<GetAppleSignInUserInfoResponseApiModel> GetAppleSignInUserInfo(GetAppleSignInUserInfoRequestApiModel getAppleSignInUserInfoRequestApiModel);

    Task<HttpResponseMessage> UpdateUserPlayerId(UpdateUserPlayerIdApiModel updateUserPlayerIdApiModel);

    Task<HttpResponseMessage> DownloadToFile(string controller, object apiRequestModel, string fileName, string relativePath = "");

    Task<HttpResponseMessage> DownloadToMemoryStream(string controller, object apiRequestModel, System.IO.MemoryStream memoryStreamToSaveTo);

    /// <summary>
    /// Synchronous: turns an API model into a query string.
    /// </summary>
    string GetQueryString(object apiModel);

    /// <summary>
    /// The two overloads differ only in the body they send, a model object or a ready-made string.
    /// Both default to a 5-second timeout and an empty endpoint.
    /// </summary>
    Task<HttpResponseMessage> SendPostAsync(string controller, object modelToSend, string endpoint = "", int timeoutSeconds = 5);
    Task<HttpResponseMessage> SendPostAsync(string controller, string content, string endpoint = "", int timeoutSeconds = 5);
    
    /// <summary>
    /// Access-sharing posts default to a longer 15-second timeout.
    /// </summary>
    Task<HttpResponseMessage> SendAccessSharingPostAsync(string controller, object modelToSend, string endpoint = "", int timeoutSeconds = 15);
}
