/*
 * Single async call that authenticates an API key and returns no result.
 */
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

public interface IApiKeyAuthenticationService
{
    Task AuthenticateApiKey();
}
