/*
 * Fetches the time once from a public NTP server in the background and exposes the last result,
 * with a flag saying whether that fetch succeeded. The stored time is the moment of the fetch,
 * converted to local time, and it is not advanced afterwards.
 */
using System.Diagnostics.CodeAnalysis;
using LorviVio.Interfaces;

using Yort.Ntp;

namespace LorviVio.Services;

public class NtpService : INtpService
{
    readonly NtpClient _client = new("time.google.com");
    
    DateTime _currentDateTime;
    bool _timeSynced;

    public void Initialise()
    {
        _timeSynced = false;
        // Initialise returns at once without awaiting the fetch, so GetNtpTime reports TimeSynced
        // false until the request completes.
        _ = Task.Run(async () => { await GetTime(); });
    }

    public NtpResponse GetNtpTime()
    {
        return new NtpResponse
        {
            CurrentTime = _currentDateTime,
            TimeSynced = _timeSynced
        };
    }
    
    async Task GetTime()
    {
        try
        { 
            DateTime startTime = DateTime.Now;
            RequestTimeResult result = await _client.RequestTimeAsync();
            _ = DateTime.Now - startTime;
        
            _currentDateTime = result.NtpTime.ToLocalTime();
            
            _timeSynced = true;
        }
        catch (Exception)
        {
            _timeSynced = false;
        }
    }
    
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class NtpResponse
    {
        public bool TimeSynced { get; set; }
        public DateTime CurrentTime { get; set; }
    }
}
