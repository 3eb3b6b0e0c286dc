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

        /// <summary>While subscribed, every peripheral that matches the filter advertises once per interval, each on its
        /// own timer: their first adverts are spread over the first interval, in the order of the data file.</summary>
        public IObservable<ScanResult> Scan(ScanConfig? config = null) => Observable.Create<ScanResult>(observer =>
        {
            if (Interlocked.Increment(ref scans) > 1)
            {
                Interlocked.Decrement(ref scans);
                throw new InvalidOperationException("A scan is already running");
            }
            if (Android.Content.Context.PermissionGranted?.Invoke(Android.Manifest.Permission.BluetoothScan) != true)
            {
                Interlocked.Decrement(ref scans);
                throw new InvalidOperationException("Bluetooth scan permission is not granted");
            }
            var (peripherals, interval) = (SimulatedBle.Peripherals, SimulatedBle.AdvertisementInterval);
            var subscription = peripherals
                .Select((p, i) => Observable.Timer(interval * i / peripherals.Count, interval)
                    .Where(_ => Matches(p.Advertisement, config))
                    .Select(_ => new ScanResult(p, p.Rssi, p.Advertisement)))
                .Merge()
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
