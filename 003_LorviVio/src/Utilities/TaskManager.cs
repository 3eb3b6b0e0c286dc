using LorviVio.Interfaces;

namespace LorviVio.Utilities;

/// <summary>
/// Runs work on the main thread through MAUI's MainThread.
/// </summary>
public class TaskManager : ITaskManager
{
    public bool InvokeOnMainThread(Action action)
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(action);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public Task InvokeOnMainThreadAsync(Func<Task> action) => MainThread.InvokeOnMainThreadAsync(action);

    /// <summary>
    /// The delay is waited off the main thread; only the action runs on it.
    /// </summary>
    public bool InvokeOnMainThreadAfterDelay(TimeSpan delay, Action action)
    {
        _ = Task.Delay(delay).ContinueWith(_ => InvokeOnMainThread(action));
        return true;
    }
}
