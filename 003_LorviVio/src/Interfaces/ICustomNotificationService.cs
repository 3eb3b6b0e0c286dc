/*
 * Lists custom notification tones asynchronously, plays one by name and index, or previews one by
 * name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

public interface ICustomNotificationService
{
    Task<List<string>> GetCustomNotificationTones();

    void PlayCustomNotificationTone(string customTone, int customToneIndex);

    void PreviewCustomNotificationTone(string customTone);
}
