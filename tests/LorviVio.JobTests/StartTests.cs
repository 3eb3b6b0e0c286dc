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

    // A failure the app catches goes through its logger to Crashlytics, which sends the report with the logged
    // breadcrumb (the stand-in prints it): with no app versions published, the start's update check cannot read them.
    // A crash the app's crash handler kept goes to Application Insights (the server receives it) on the second start after it.
    [Fact]
    public void A_failure_caught_at_start_is_reported_to_crashlytics_with_its_breadcrumb_and_a_kept_crash_is_sent_a_start_later()
    {
        using var phone = new Phone();
        Directory.CreateDirectory(Path.Combine(phone.Dir, "cache"));
        File.WriteAllText(Path.Combine(phone.Dir, "cache", "crashes.lorviVio"),
            """[{"Message": "Gate list broke", "ExceptionType": "System.InvalidOperationException", "StartUpReached": false, "WasSent": false}]""");
        var transcript = phone.RunAll("wait 2");
        Assert.Contains("[Crashlytics] non-fatal report", transcript);
        Assert.Contains("log Event: AppUpdateService.IsRequiredUpdateAvailable", transcript);
        var telemetry = Path.Combine(phone.Dir, "server", "telemetry");
        Assert.Empty(Directory.GetFiles(telemetry));
        phone.RunAll("wait 3");
        Assert.Contains("""
            "name":"App Crash","properties":{"ExceptionMessage":"Gate list broke"
            """, string.Concat(Directory.GetFiles(telemetry).Select(File.ReadAllText)));
    }
}
