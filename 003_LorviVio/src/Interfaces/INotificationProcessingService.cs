/*
 * Processes notifications in three cases: an Android payload with a force-mute option, a payload
 * while the app is running, and at startup. The bool results report the outcome.
 */
using LorviVio.Models;
using LorviVio.Models.AndroidNotifications;
using System.Threading.Tasks;

namespace LorviVio.Interfaces
{
    public interface INotificationProcessingService
    {
        Task<bool> Process(AndroidNotificationPayloadModel notification, bool forceNotificationMute);

        Task<bool> ProcessOnRunning(NotificationPayloadModel notification);

        Task ProcessOnStartup();

        void ClearNotifications();
    }
}
