/*
 * Secure storage for string values by key: async get and set, a synchronous Remove that returns a
 * bool, and RemoveAll.
 */
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

public interface ISecureStorageService
{
    Task<string> GetAsync(string key);

    Task SetAsync(string key, string value);
    bool Remove(string key);

    void RemoveAll();
}
