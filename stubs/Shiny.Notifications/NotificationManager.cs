// Stands in for Shiny.Notifications: the notification manager (channels, sending to the simulated phone's
// notification shade, delivering taps to the app's INotificationDelegate) and its registration.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Shiny.Notifications;

namespace Shiny.Notifications
{
    public class NotificationManager(IServiceProvider services) : INotificationManager
    {
        public const string DefaultChannel = "Notifications";

        readonly Dictionary<string, Channel> channels = new() { [DefaultChannel] = new Channel { Identifier = DefaultChannel } };
        int lastId;

        /// <summary>
        /// The simulated phone's current access state comes back as it stands and no prompt is ever
        /// shown, whereas Shiny asks the operating system for the notification permission here.
        /// </summary>
        public Task<AccessState> RequestAccess() => Task.FromResult(SimulatedNotifications.Access);

        public void AddChannel(Channel channel)
        {
            lock (channels) channels[channel.Identifier] = channel;
        }

        public Channel? GetChannel(string identifier)
        {
            lock (channels) return channels.GetValueOrDefault(identifier);
        }

        /// <summary>As on Android, deleting a channel also clears its notifications from the shade.</summary>
        public void RemoveChannel(string identifier)
        {
            lock (channels) channels.Remove(identifier);
            SimulatedNotifications.RemoveWhere(x => x.Manager == this && x.Channel.Identifier == identifier);
        }

        public Task Send(Notification notification)
        {
            // Without the permission Android posts nothing.
            if (SimulatedNotifications.Access != AccessState.Available)
                return Task.CompletedTask;

            var channel = GetChannel(notification.Channel ?? DefaultChannel)
                ?? throw new InvalidOperationException($"No notification channel '{notification.Channel}'");
            if (notification.Id == 0)
                notification.Id = Interlocked.Increment(ref lastId);

            var shown = new ShownNotification(notification, channel, this);
            SimulatedNotifications.Show(shown);
            if (notification is AndroidNotification { SetTimeoutAfterMilliseconds: long timeout })
                _ = Task.Delay(TimeSpan.FromMilliseconds(timeout)).ContinueWith(_ => SimulatedNotifications.RemoveWhere(x => ReferenceEquals(x, shown)));
            return Task.CompletedTask;
        }

        internal async Task Deliver(NotificationResponse response)
        {
            foreach (var notificationDelegate in services.GetServices<INotificationDelegate>())
                await notificationDelegate.OnEntry(response);
        }
    }
}

namespace Shiny
{
    public static class NotificationsServiceCollectionExtensions
    {
        public static IServiceCollection AddNotifications(this IServiceCollection services)
        {
            services.TryAddSingleton<NotificationManager>();
            services.TryAddSingleton<INotificationManager>(sp => sp.GetRequiredService<NotificationManager>());
            services.AddJobs();
            return services;
        }

        public static IServiceCollection AddNotifications<TDelegate>(this IServiceCollection services) where TDelegate : class, INotificationDelegate
        {
            services.AddSingleton<INotificationDelegate, TDelegate>();
            return services.AddNotifications();
        }
    }
}
