/*
 * Logging contract: set or refresh user-specific keys, log named events with an object payload,
 * and log named exceptions.
 */
using LorviVio.Models;

namespace LorviVio.Interfaces;

public interface ILoggerService
{
    void SetUserSpecificKey(string keyName, string keyValue);

    void LogEvent(string eventName, object obj);

    void LogException(string exceptionName, System.Exception exception);

    void UpdateUserSpecificKeys(RegisteredUserModel registeredUser, SettingsModel appSettings);
}
