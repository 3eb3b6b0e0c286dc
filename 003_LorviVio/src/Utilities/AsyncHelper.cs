namespace LorviVio.Utilities;

/// <summary>
/// Waits for async work from synchronous Android callbacks (widget, Android Auto). The work runs on the
/// thread pool, so it cannot deadlock on the calling thread's context.
/// </summary>
public static class AsyncHelper
{
    public static void RunSync(Func<Task> task) => Task.Run(task).GetAwaiter().GetResult();

    public static T RunSync<T>(Func<Task<T>> task) => Task.Run(task).GetAwaiter().GetResult();
}
