/*
 * Declares plain and authenticated POST requests to a controller and endpoint, each with a
 * 15-second default timeout and a nullable response.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

public interface IWebApiService
{
    Task<HttpResponseMessage?> SendPostAsync(string controller, string content, string endpoint = "", int timeoutSeconds = 15, bool secureRequest = false);

    public Task<HttpResponseMessage?> SendAuthenticatedPostAsync(string controller, string content, string endpoint = "", int timeoutSeconds = 15);

}
