// Stands in for Shiny.Jobs: one-off background tasks (IJobManager.RunTask) run on the thread pool.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Shiny.Jobs;

namespace Shiny.Jobs
{
    public interface IJobManager
    {
        void RunTask(string taskName, Func<CancellationToken, Task> task);
    }

    public class JobManager : IJobManager
    {
        public void RunTask(string taskName, Func<CancellationToken, Task> task)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    // The token here is never cancelled, while Shiny cancels it when the platform
                    // ends the background time.
                    await task(CancellationToken.None);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine($"Shiny task {taskName} failed: {ex}");
                }
            });
        }
    }
}

namespace Shiny
{
    public static class JobsServiceCollectionExtensions
    {
        public static IServiceCollection AddJobs(this IServiceCollection services)
        {
            services.TryAddSingleton<IJobManager, JobManager>();
            return services;
        }
    }
}
