/*
 * Synchronous check of whether the app is in the foreground.
 */
namespace LorviVio.Interfaces
{
    public interface IAppStateService
    {
        bool IsInForeground();
    }
}
