// Stands in for Shiny.Locations: the GPS manager and the geofence manager over the simulated GPS, and their
// registration. A fix that crosses a monitored region's edge calls the app's IGeofenceDelegate. As Shiny's repository
// does, the monitored regions are kept in the app's data folder (shiny-geofences.json) from one start to the next.
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Shiny.Locations;

namespace Shiny.Locations
{
    /// <summary>
    /// Only a current position is offered here; Shiny's GPS manager also starts and stops listeners
    /// for continuous readings, which this stub does not.
    /// </summary>
    public class GpsManager : IGpsManager
    {
        public async Task<GpsReading> GetCurrentPosition() => new(await SimulatedGps.NextFix(), DateTimeOffset.Now);
    }

    /// <summary>
    /// This stub has no GetMonitorRegions, which Shiny's geofence manager has for listing the
    /// monitored regions.
    /// </summary>
    public class GeofenceManager : IGeofenceManager, IDisposable
    {
        readonly IServiceProvider services;
        readonly Dictionary<string, (GeofenceRegion Region, GeofenceState State)> regions = new();

        readonly string? file;

        record StoredRegion(string Id, double Latitude, double Longitude, double Meters, bool NotifyOnEntry, bool NotifyOnExit, bool SingleUse);

        public GeofenceManager(IServiceProvider services)
        {
            this.services = services;
            file = services.GetService<IPlatform>() is { } platform ? Path.Combine(platform.AppData.FullName, "shiny-geofences.json") : null;
            if (File.Exists(file))
                foreach (var r in JsonSerializer.Deserialize<List<StoredRegion>>(File.ReadAllText(file)) ?? [])
                {
                    var region = new GeofenceRegion(r.Id, new Position(r.Latitude, r.Longitude), Distance.FromMeters(r.Meters))
                        { NotifyOnEntry = r.NotifyOnEntry, NotifyOnExit = r.NotifyOnExit, SingleUse = r.SingleUse };
                    regions[r.Id] = (region, StateAt(region, SimulatedGps.Current));
                }
            SimulatedGps.PositionChanged += OnPositionChanged;
        }

        /// <summary>Called under the lock after each change of the monitored regions.</summary>
        void Save()
        {
            if (file != null)
                File.WriteAllText(file, JsonSerializer.Serialize(regions.Values.Select(x => new StoredRegion(x.Region.Identifier,
                    x.Region.Center.Latitude, x.Region.Center.Longitude, x.Region.Radius.TotalMeters, x.Region.NotifyOnEntry, x.Region.NotifyOnExit, x.Region.SingleUse))));
        }

        public void Dispose() => SimulatedGps.PositionChanged -= OnPositionChanged;

        public Task<AccessState> RequestAccess() => SimulatedGps.RequestAccess();

        public Task StartMonitoring(GeofenceRegion region)
        {
            if (SimulatedGps.Access != AccessState.Available)
                throw new InvalidOperationException("Location permission is not granted");
            lock (regions)
            {
                regions[region.Identifier] = (region, StateAt(region, SimulatedGps.Current));
                Save();
            }
            return Task.CompletedTask;
        }

        public Task StopMonitoring(string identifier)
        {
            lock (regions)
            {
                regions.Remove(identifier);
                Save();
            }
            return Task.CompletedTask;
        }

        public Task StopAllMonitoring()
        {
            lock (regions)
            {
                regions.Clear();
                Save();
            }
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
                Save();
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
