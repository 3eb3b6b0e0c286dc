// Stands in for Shiny.BluetoothLE: the BLE manager scanning the simulated peripherals, and its registration.
using System.Reactive.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Shiny.BluetoothLE;

namespace Shiny.BluetoothLE
{
    public class BleManager : IBleManager
    {
        int scans;

        public bool IsScanning => Volatile.Read(ref scans) > 0;

        /// <summary>While subscribed, every peripheral that matches the filter advertises once per interval.</summary>
        public IObservable<ScanResult> Scan(ScanConfig? config = null) => Observable.Create<ScanResult>(observer =>
        {
            if (Interlocked.Increment(ref scans) > 1)
            {
                Interlocked.Decrement(ref scans);
                throw new InvalidOperationException("A scan is already running");
            }
            var subscription = Observable.Timer(TimeSpan.Zero, SimulatedBle.AdvertisementInterval)
                .SelectMany(_ => SimulatedBle.Peripherals
                    .Where(p => Matches(p.Advertisement, config))
                    .Select(p => new ScanResult(p, p.Rssi, p.Advertisement))
                    .ToList())
                .Subscribe(observer);
            return () =>
            {
                subscription.Dispose();
                Interlocked.Decrement(ref scans);
            };
        });

        static bool Matches(AdvertisementData advertisement, ScanConfig? config) =>
            config is null || config.ServiceUuids.Length == 0
            || config.ServiceUuids.Any(s => advertisement.ServiceUuids.Contains(s, StringComparer.OrdinalIgnoreCase));
    }
}

namespace Shiny
{
    public static class BleServiceCollectionExtensions
    {
        public static IServiceCollection AddBluetoothLE(this IServiceCollection services)
        {
            services.TryAddSingleton<IBleManager, BleManager>();
            return services;
        }
    }
}
