// Stands in for Shiny.Locations: the GPS manager and the geofence manager over the simulated GPS, and their
// registration. A fix that crosses a monitored region's edge calls the app's IGeofenceDelegate.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Shiny.Locations;

namespace Shiny.Locations
{
    public class GpsManager : IGpsManager
    {
        public async Task<GpsReading> GetCurrentPosition() => new(await SimulatedGps.NextFix(), DateTimeOffset.Now);
    }

    public class GeofenceManager : IGeofenceManager, IDisposable
    {
        readonly IServiceProvider services;
        readonly Dictionary<string, (GeofenceRegion Region, GeofenceState State)> regions = new();

        public GeofenceManager(IServiceProvider services)
        {
            this.services = services;
            SimulatedGps.PositionChanged += OnPositionChanged;
        }

        public void Dispose() => SimulatedGps.PositionChanged -= OnPositionChanged;

        public Task<AccessState> RequestAccess() => Task.FromResult(SimulatedGps.Access);

        public Task StartMonitoring(GeofenceRegion region)
        {
            if (SimulatedGps.Access != AccessState.Available)
                throw new InvalidOperationException("Location permission is not granted");
            lock (regions) regions[region.Identifier] = (region, StateAt(region, SimulatedGps.Current));
            return Task.CompletedTask;
        }

        public Task StopMonitoring(string identifier)
        {
            lock (regions) regions.Remove(identifier);
            return Task.CompletedTask;
        }

        public Task StopAllMonitoring()
        {
            lock (regions) regions.Clear();
            return Task.CompletedTask;
        }

        public Task<GeofenceState> RequestState(GeofenceRegion region, CancellationToken cancelToken = default)
            => Task.FromResult(StateAt(region, SimulatedGps.Current));

        async Task OnPositionChanged(Position position)
        {
            var crossed = new List<(GeofenceRegion Region, GeofenceState State)>();
            lock (regions)
            {
                foreach (var (id, (region, previous)) in regions.ToList())
                {
                    var state = StateAt(region, position);
                    if (state == previous) continue;
                    regions[id] = (region, state);
                    // The first fix only tells where the phone is; a crossing needs a known side before it.
                    if (previous == GeofenceState.Unknown) continue;
                    if (!(state == GeofenceState.Entered ? region.NotifyOnEntry : region.NotifyOnExit)) continue;
                    crossed.Add((region, state));
                    if (region.SingleUse) regions.Remove(id);
                }
            }

            foreach (var (region, state) in crossed)
                foreach (var geofenceDelegate in services.GetServices<IGeofenceDelegate>())
                    await geofenceDelegate.OnStatusChanged(state, region);
        }

        static GeofenceState StateAt(GeofenceRegion region, Position? position)
        {
            if (position is null) return GeofenceState.Unknown;
            return MetersBetween(region.Center, position) <= region.Radius.TotalMeters ? GeofenceState.Entered : GeofenceState.Exited;
        }

        static double MetersBetween(Position a, Position b)
        {
            static double Radians(double degrees) => degrees * Math.PI / 180;
            var dLat = Radians(b.Latitude - a.Latitude);
            var dLon = Radians(b.Longitude - a.Longitude);
            var h = Math.Pow(Math.Sin(dLat / 2), 2)
                + Math.Cos(Radians(a.Latitude)) * Math.Cos(Radians(b.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
        }
    }
}

namespace Shiny
{
    public static class LocationsServiceCollectionExtensions
    {
        public static IServiceCollection AddGpsManager(this IServiceCollection services)
        {
            services.TryAddSingleton<IGpsManager, GpsManager>();
            return services;
        }

        public static IServiceCollection AddGeofencing<TDelegate>(this IServiceCollection services) where TDelegate : class, IGeofenceDelegate
        {
            services.TryAddSingleton<IGeofenceManager, GeofenceManager>();
            services.AddSingleton<IGeofenceDelegate, TDelegate>();
            return services;
        }
    }
}
