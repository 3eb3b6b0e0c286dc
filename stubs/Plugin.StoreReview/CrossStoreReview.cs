// Stands in for Plugin.StoreReview (package Plugin.StoreReview): the store's in-app review dialog is the host
// screen. RequestReview records the request in Shown, which the host reads to show it and clears when the
// person closes it.
namespace Plugin.StoreReview;

public interface IStoreReview
{
    Task RequestReview(bool testMode);
}

public sealed record ReviewRequest(bool TestMode, DateTime RequestedAtUtc);

public static class CrossStoreReview
{
    public static IStoreReview Current { get; } = new HostStoreReview();

    /// <summary>The review request on the host screen, or null.</summary>
    public static ReviewRequest Shown { get; set; }

    sealed class HostStoreReview : IStoreReview
    {
        public Task RequestReview(bool testMode)
        {
            Shown = new ReviewRequest(testMode, DateTime.UtcNow);
            return Task.CompletedTask;
        }
    }
}
