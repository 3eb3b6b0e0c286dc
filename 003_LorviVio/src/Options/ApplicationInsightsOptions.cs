/*
 * Holds connection strings for several services and binds them from configuration.
 * OptionsProvider.GetOption<T> reads the section named after the type, so
 * GetOption<SendGridOptions>() reads the SendGridOptions section.
 */
using Microsoft.Extensions.Configuration;

namespace LorviVio.Options;
public class ApplicationInsightsOptions
{
    public string? ConnectionString { get; set; }
}
public class OneSignalOptions
{
    public string? ConnectionString { get; set; }
}
public class OptionsProvider : IOptionsProvider
{
    IConfiguration _configuration;
    public OptionsProvider(IConfiguration config)
    {
        _configuration = config;
    }
    public T? GetOption<T>()
    {
        // GetRequiredSection throws when no section with that name exists, so a missing section
        // fails here rather than returning null.
        return _configuration.GetRequiredSection(typeof(T).Name).Get<T>();
    }
}
public class SendGridOptions
{
    public string? ConnectionString { get; set; }
}
public class SyncfusionOptions
{
    public string? ConnectionString { get; set; }
}
