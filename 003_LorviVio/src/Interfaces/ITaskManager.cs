/*
 * Runs work on the main thread, either at once or after a delay, through calls that return a bool,
 * or as an awaitable async delegate.
 */
using System;
using System.Threading.Tasks;

namespace LorviVio.Interfaces
{
    public interface ITaskManager
    {
        bool InvokeOnMainThread(Action action);

        Task InvokeOnMainThreadAsync(Func<Task> action);
        bool InvokeOnMainThreadAfterDelay(TimeSpan delay, Action action);
    }
}
