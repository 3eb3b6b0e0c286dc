/*
 * Adds the embedded appsettings.json resource to the MAUI builder's configuration, layered on the
 * sources already there.
 */
using Microsoft.Extensions.Configuration;
using System.Reflection;

namespace LorviVio.Startups
{
    public static class AppSettingsStartup
    {
        public static MauiAppBuilder ConfigureAppSettings(this MauiAppBuilder builder)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("LorviVio.appsettings.json"))
            {
                // If no resource has that exact manifest name, the builder is returned unchanged
                // without an error.
                if (stream != null)
                {
                    var config = new ConfigurationBuilder()
                        .AddJsonStream(stream)
                        .Build();
                    builder.Configuration.AddConfiguration(config);
                }

                return builder;
            }
        }
    }
}
