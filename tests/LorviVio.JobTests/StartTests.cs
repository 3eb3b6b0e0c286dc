namespace LorviVio.JobTests;

public class StartTests
{
    [Fact]
    public void Back_on_the_first_page_asks_to_tap_again_and_the_second_back_ends_the_app()
    {
        using var phone = new Phone();
        var transcript = phone.RunAll("tap 1", "tap 1", "back", "back", "tap 10");
        Assert.Contains("toast: Tap again to exit", Phone.Last(transcript[..transcript.LastIndexOf("\n> back", StringComparison.Ordinal)]));
        Assert.EndsWith("(the app's process ended)\n", transcript);
    }

    // Job 52: a failure the app catches goes through its logger to Crashlytics, which sends the report with the logged
    // breadcrumb (the stand-in prints it): with no app versions published, the start's update check cannot read them.
    [Fact]
    public void A_failure_caught_at_start_is_reported_to_crashlytics_with_its_breadcrumb()
    {
        using var phone = new Phone();
        var transcript = phone.RunAll("wait 2");
        Assert.Contains("[Crashlytics] non-fatal report", transcript);
        Assert.Contains("log Event: AppUpdateService.IsRequiredUpdateAvailable", transcript);
    }
}
