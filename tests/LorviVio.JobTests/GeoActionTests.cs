namespace LorviVio.JobTests;

public class GeoActionTests
{
    /// <summary>The places the phone's geocoder knows: Dock Road, Cape Town (the geo-action's place) and Long Street.</summary>
    const string Places = """
        [{"Location":{"Latitude":-33.9249,"Longitude":18.4241},"SubThoroughfare":"12","Thoroughfare":"Long Street","SubLocality":"City Centre","Locality":"Cape Town","AdminArea":"Western Cape","PostalCode":"8001","CountryName":"South Africa"},
         {"Location":{"Latitude":-33.91,"Longitude":18.42},"SubThoroughfare":"19","Thoroughfare":"Dock Road","SubLocality":"Waterfront","Locality":"Cape Town","AdminArea":"Western Cape","PostalCode":"8001","CountryName":"South Africa"}]
        """;

    /// <summary>Adds the demo Dx ("Demo device") from the add-device page; the home shell's More is then 31.</summary>
    static readonly string[] AddDemoDevice = ["tap 10", "wait 3", "tap \"Demo device\"", "tap \"Dx\"", "wait 2"];

    /// <summary>
    /// From the home shell: More, geo fencing, Add; name "Home gate"; Search on map (location was allowed at the first
    /// start), search "Dock Road", tap the suggestion and the map there, radius 200, set; add the demo device's "Open close";
    /// Save (Ok to the location-always notice, allow Reminders and background location).
    /// </summary>
    static readonly string[] AddHomeGate =
    [
        "gps -33.95 18.45", "tap 31", "tap 35", "tap 8", "type 2 Home gate", "tap 5", "type 3 Dock Road", "wait 1", "tap 4",
        "tap 1", "type 10 200", "tap 11", "tap 33", "tap 3", "tap \"Open close\"", "tap \"Done\" last", "tap 43", "tap 3", "tap 1", "tap 1", "wait 1",
    ];

    /// <summary>
    /// Types the inputs into one run of the app and returns the transcript; `tap "TEXT"` taps the first element showing
    /// exactly TEXT once it shows (`tap "TEXT" last` the last one), so list positions may shift.
    /// </summary>
    static string Drive(Phone phone, params string[] inputs)
    {
        using var app = phone.Start();
        var screen = app.Send("wait 0");
        var transcript = new System.Text.StringBuilder();
        foreach (var input in inputs)
        {
            screen = System.Text.RegularExpressions.Regex.Match(input, "^tap \"(.+)\"( last)?$") is { Success: true } byText
                ? app.TapOn(screen, byText.Groups[1].Value, last: byText.Groups[2].Success) : app.Send(input);
            transcript.Append(screen);
        }
        return transcript.ToString();
    }

    static readonly Lazy<string> HomeGateTemplate = new(() =>
    {
        var phone = Phone.Registered();
        File.WriteAllText(Path.Combine(phone.Dir, "places.json"), Places);
        Drive(phone, [.. AddDemoDevice, .. AddHomeGate]);
        return phone.Dir;
    });

    /// <summary>A registered phone with the demo device and the saved geo-action "Home gate" (Dock Road, 200 m, on entry).</summary>
    static Phone WithHomeGate() => Phone.CopyOf(HomeGateTemplate.Value);

    static readonly string[] OpenList = ["tap 31", "tap 35", "tap 5"];

    [Fact]
    public void A_geo_action_added_with_a_searched_place_and_an_action_is_listed_with_its_address_radius_and_action()
    {
        using var phone = Phone.Registered();
        File.WriteAllText(Path.Combine(phone.Dir, "places.json"), Places);
        var transcript = Drive(phone, [.. AddDemoDevice, .. AddHomeGate]);
        Assert.Contains("Label: 19 Dock Road, Waterfront, Cape Town, Western Cape, 8001", transcript);
        Assert.Contains("Pin Geo action at -33.910000, 18.420000", transcript);
        var screen = Phone.Last(transcript);
        Assert.Contains("Label: Home gate", screen);
        Assert.Contains("Label: 19 Dock Road, Waterfront, Cape Town, Western Cape, 8001", screen);
        Assert.Contains("Label: 200 Meters", screen);
        Assert.Contains("Label: Demo device - Open close", screen);
    }

    [Fact]
    public void With_background_location_refused_twice_a_geo_action_is_not_saved()
    {
        using var phone = Phone.Registered();
        File.WriteAllText(Path.Combine(phone.Dir, "places.json"), Places);
        var transcript = Drive(phone, [.. AddDemoDevice, .. AddHomeGate[..^2], "tap 2", "tap 2"]);
        Assert.Contains("── phone: opens android.settings.LOCATION_SOURCE_SETTINGS", transcript);
        Assert.Contains("Label: Geo fence require location always permission ios", Phone.Last(transcript));
        Assert.Contains("=== Create geo action ===", Phone.Last(transcript));
    }

    [Fact]
    public void A_listed_geo_action_shows_its_status_sends_a_test_notification_and_is_deleted_with_its_fences()
    {
        using var phone = WithHomeGate();
        var transcript = phone.RunAll([.. OpenList, "gps -33.9105 18.4205", "tap 20", "tap 17", "tap 23", "tap 4", "wait 1", "gps -33.95 18.45", "gps -33.9105 18.4205"]);
        Assert.Contains("toast: Home gate: Geo action entered state", transcript);
        Assert.Contains("(1) Home gate Geo action entered state: Geo action perform: Open close?", transcript);
        var screen = Phone.Last(transcript);
        Assert.Contains("Label: No geo actions", screen);
        Assert.DoesNotContain("(2)", screen);
    }

    [Fact]
    public void Entering_a_geo_action_raises_the_perform_notification_and_answering_it_runs_the_action_on_the_device()
    {
        using var phone = WithHomeGate();
        var transcript = phone.RunAll("gps -33.95 18.45", "gps -33.9105 18.4205", "notification 1 geofencetrigger", "wait 3");
        Assert.Contains("(1) Home gate Geo action entered state: Geo action perform: Open close? [actions: geofencetrigger, geofencecancel]", transcript);
        var screen = Phone.Last(transcript);
        Assert.Contains("(1) Geo action: Action pending: Demo device - Open close", screen);
        Assert.Contains("(2) Geo action: Action sent", screen);
    }

    [Fact]
    public void Only_the_users_fence_prompts_on_entry_its_larger_helper_ring_and_leaving_stay_silent()
    {
        using var phone = WithHomeGate();
        // 275 m north: inside the 350 m entry helper, outside the 200 m fence; then inside; then far away again.
        var transcript = phone.RunAll("gps -33.95 18.45", "gps -33.90753 18.42", "wait 0", "gps -33.9105 18.4205", "gps -33.95 18.45");
        var screens = transcript.Split("\n> ");
        Assert.DoesNotContain("notifications", screens.Single(s => s.StartsWith("wait 0")));
        Assert.Single(screens[^1].Split('\n'), line => line.StartsWith("("));
    }

    [Fact]
    public void Editing_a_geo_action_keeps_its_actions_and_a_prompt_on_exit_then_fires_on_leaving()
    {
        using var phone = WithHomeGate();
        var screen = phone.Run([.. OpenList, "tap 14", "type 2 Office gate", "tap 31", "tap 43", "wait 3",
            "gps -33.9105 18.4205", "gps -33.95 18.45"]);
        Assert.Contains("Label: Office gate", screen);
        Assert.Contains("Label: Demo device - Open close", screen);
        Assert.Contains("(1) Office gate Geo action exited state: Geo action perform: Open close?", screen);
    }

    [Fact]
    public void The_tips_page_opens_from_the_list_and_the_smart_action_timeout_set_from_the_form_shows_there()
    {
        using var phone = WithHomeGate();
        using var app = phone.Start();
        var list = app.TapOn(app.TapOn(app.Send("wait 0"), "More"), "Snackbar geo fencing");
        var screen = app.TapOn(list, "Tips");
        Assert.Contains("=== Geo action tips ===", screen);
        // Its two buttons open the phone's Wi-Fi panel and location settings.
        Assert.Contains("── phone: opens android.settings.panel.action.WIFI", app.TapOn(screen, "Enable wifi"));
        Assert.Contains("── phone: opens android.settings.LOCATION_SOURCE_SETTINGS", app.TapOn(screen, "Accept always location"));
        screen = app.TapOn(app.TapOn(app.Send("back"), "Add geo action"), "Edit smart action timeout");
        app.Send("type 5 45");
        screen = app.WaitFor(app.Send("back"), "45 Seconds");
        Assert.Contains("=== Create geo action ===", screen);
        Assert.Contains("Label: 45 Seconds", screen);
    }
}
