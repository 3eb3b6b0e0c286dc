/*
 * Telemetry contract. AddMetaData and AddUserData attach context synchronously, while TrackError,
 * TrackEvent and TrackCrash are async and take optional string property dictionaries.
 */
using LorviVio.Models;
using LorviVio.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

public interface IApplicationInsightsLoggingService
{
    void AddMetaData();
    void AddUserData(RegisteredUserModel registeredUser, SettingsModel appSettings);


    Task TrackError(Exception ex, Dictionary<string, string> properties = null);

    Task TrackEvent(string eventName, Dictionary<string, string> properties = null);

    /// <summary>
    /// The crash type is nested inside CrashSendService in the Services namespace.
    /// </summary>
    Task TrackCrash(Services.CrashSendService.Crash crash);
}
