/*
 * Covers pushes, the inbox, the car screens and the home-screen widget, all against one Ultra
 * device, the Front gate. WithFrontGate writes that device into the server's state file before any
 * session starts. Shared helpers build that phone, add favourites through the favourites tab and
 * format push commands. Tests then run scripted commands through RunAll or Run and search the
 * transcript, using Phone.Last for its final screen. Settings such as double tap or the PIN on
 * actions are made in one session and take effect in a later one, so the order of starts matters.
 */
using System.Text.Json.Nodes;

namespace LorviVio.JobTests;

public class NotificationsWidgetCarTests
{
    /// <summary>
    /// This is the seeded device's id and Push's default device id, so pushes that don't name a
    /// device are for the Front gate.
    /// </summary>
    const int DeviceId = 4711;

    /// <summary>A registered phone whose user (+27 82 123 4567) has the Ultra "Front gate" on the server: a gate, its status, a light.</summary>
    internal static Phone WithFrontGate()
    {
        var phone = Phone.Registered();
        var path = Path.Combine(phone.Dir, "server", "state.json");
        var state = JsonNode.Parse(File.ReadAllText(path))!;
        // This overwrites GsmDevices entirely, so the server holds exactly this one device. Its
        // three IOs, Gate, Gate status and Light, all start at state 0 and are the actions used by
        // the favourites, widget and car tests.
        state["GsmDevices"] = JsonNode.Parse($$"""
            [{"DeviceId": {{DeviceId}}, "Name": "Front gate", "DeviceType": 16, "Imei": "350000000004711", "RefreshPermission": 2, "Online": true,
              "SimNumber": "+27820000001", "Signal": 20, "Voltage": "12.1", "Antenna": 0, "Firmware": "1.0",
              "Users": [{"Number": "+27821234567", "Muted": false}],
              "Ios": [{"IoNumber": 1, "Name": "Gate", "Type": 1, "OnStateName": "Open", "OffStateName": "Closed", "ButtonImageId": 1, "State": 0},
                      {"IoNumber": 2, "Name": "Gate status", "Type": 4, "OnStateName": "Open", "OffStateName": "Closed", "ButtonImageId": 1, "State": 0},
                      {"IoNumber": 3, "Name": "Light", "Type": 3, "OnStateName": "On", "OffStateName": "Off", "ButtonImageId": 1, "State": 0}]}]
            """);
        // The file must be written before the phone starts, because the app reads the device from
        // the server on its first start.
        File.WriteAllText(path, state.ToJsonString());
        return phone;
    }

    /// <summary>Adds the Front gate's actions with these names to the favourites on the favourites tab (the app reads the device from the server on its first start).</summary>
    internal static string Favourite(Phone.Session app, params string[] names)
    {
        // Waits until the Front gate has arrived from the server before opening the Favorites tab.
        var screen = app.TapOn(app.WaitFor(app.Send("wait 2"), "Front gate"), "Favorites");
        screen = app.TapOn(app.TapOn(screen, "Add favorite"), "Front gate", last: false);
        // Each name is tapped in the given order to select that action on the picker page.
        foreach (var name in names)
            screen = app.TapOn(screen, name);
        // MoreVert appears once the tab holds favourites, so waiting for it returns the filled
        // tab.
        return app.WaitFor(app.TapOn(screen, "Done"), "MoreVert");
    }

    /// <summary>
    /// This overload for a whole phone opens and disposes its own session, so the favourites are
    /// stored before the test's next start.
    /// </summary>
    static void Favourite(Phone phone, params string[] names)
    {
        using var app = phone.Start();
        Favourite(app, names);
    }

    // Security settings: a PIN of 1234 (typed twice), then asked for on every action sent (the PIN confirms it).
    static readonly string[] PinOnActions =
        ["wait 4", "tap 2", "tap 19", "wait 2", "tap 6", "wait 2", "type 6 1234", "wait 2", "type 6 1234", "wait 2", "tap 15", "wait 2", "type 6 1234", "wait 2"];

    /// <summary>
    /// Builds the push command as a JSON payload with title, alert, send time, device id as a
    /// string and notification type. deviceId defaults to the Front gate, and system pushes pass 0.
    /// </summary>
    internal static string Push(string type, string title, string alert, string sent, int deviceId = DeviceId) =>
        $$"""push {"title": "{{title}}", "alert": "{{alert}}", "TIME_SENT": "{{sent}}", "DEVICE_ID": "{{deviceId}}", "NOTIFICATION_TYPE": "{{type}}"}""";

    // The home shell's inbox tab, with the home page's one device listed.
    const string InboxTab = "tap 25";

    [Fact]
    public void A_push_for_a_device_is_shown_with_its_tone_and_stored_in_the_inbox()
    {
        using var phone = WithFrontGate();
        // Waiting four seconds first lets the app load the device, so the push for it is accepted.
        var transcript = phone.RunAll("wait 4", Push("NOTIFICATION", "Front gate", "Gate opened", "2026-12-13T11:00:00Z"), InboxTab);
        Assert.Contains("── phone: push notification: Front gate: Gate opened", transcript);
        Assert.Contains("── phone: plays tone:", transcript);
        var inbox = Phone.Last(transcript);
        Assert.Contains("Label: Gate opened", inbox);
        Assert.Contains("Label: 11:00", inbox);
    }

    [Fact]
    public void A_push_to_a_muted_phone_is_shown_and_stored_without_its_tone()
    {
        using var phone = WithFrontGate();
        // Setting the volume to 0 before the push mutes the phone, so only the tone should be
        // missing.
        var transcript = phone.RunAll("wait 4", "volume 0", Push("NOTIFICATION", "Front gate", "Gate opened", "2026-12-13T11:00:00Z"), InboxTab);
        Assert.Contains("── phone: push notification: Front gate: Gate opened", transcript);
        Assert.DoesNotContain("plays tone:", transcript);
        Assert.Contains("Label: Gate opened", Phone.Last(transcript));
    }

    [Fact]
    public void With_the_notification_permission_refused_a_push_stays_out_of_the_shade()
    {
        using var phone = WithFrontGate();
        var path = Path.Combine(phone.Dir, "permissions.json");
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"PostNotifications\":\"Granted\"", "\"PostNotifications\":\"Denied\""));
        using var app = phone.Start();
        // Not granted, it is asked for again at start (OneSignal's prompt, then the activity's): refused both times.
        app.TapOn(app.TapOn(app.Send("wait 0"), "Don't allow", last: false), "Don't allow");
        // Send returns the output of the push command itself, and that output must show no
        // notification.
        Assert.DoesNotContain("push notification", app.Send(Push("NOTIFICATION", "Front gate", "Gate opened", "2026-12-13T11:00:00Z")));
    }

    [Fact]
    public void Notifications_allowed_stay_allowed_when_the_activity_s_list_naming_them_too_is_refused()
    {
        using var phone = new Phone();
        // On a fresh phone the first tap allows notifications and the second refuses the
        // activity's list, yet the push still shows.
        var screen = phone.Run("tap 1", "tap 2", Push("NOTIFICATION", "Front gate", "Gate opened", "2026-12-13T11:00:00Z"));
        Assert.Contains("── phone: push notification: Front gate: Gate opened", screen);
    }

    [Fact]
    public void A_configuration_push_and_a_repeated_push_are_not_shown_and_not_stored_twice()
    {
        using var phone = WithFrontGate();
        var push = Push("NOTIFICATION", "Front gate", "Gate opened", "2026-12-13T11:00:00Z");
        // The config push comes first with an empty title and alert. The same notification is then
        // sent twice, a second apart, and only one copy may reach the shade and the inbox.
        var transcript = phone.RunAll("wait 4", Push("CONFIG", "", "", "2026-12-13T10:00:00Z"), push, "wait 1", push, InboxTab);
        // A config push that was shown would print with an empty title and alert, which this text
        // catches.
        Assert.DoesNotContain("push notification: : ", transcript);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(transcript, "push notification: Front gate: Gate opened"));
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Phone.Last(transcript), "Label: Gate opened"));
    }

    [Fact]
    public void A_system_push_reaches_the_inbox_and_a_push_for_an_unknown_device_does_not()
    {
        using var phone = WithFrontGate();
        // The system push goes to device id 0; the other goes to id 999, which the phone does not
        // hold.
        var screen = phone.Run("wait 4", Push("SYSTEM", "Server news", "Maintenance tonight", "2026-12-13T09:00:00Z", 0),
            Push("NOTIFICATION", "Back gate", "Back gate opened", "2026-12-13T09:30:00Z", 999), InboxTab);
        Assert.Contains("Label: Maintenance tonight", screen);
        Assert.DoesNotContain("Back gate opened", screen);
    }

    [Fact]
    public void The_inbox_loads_more_filters_by_device_deletes_the_selected_and_is_read_once_left()
    {
        using var phone = WithFrontGate();
        // The pushes come once the device is listed (a push for a device the phone does not hold yet is not stored).
        using (var first = phone.Start())
        {
            first.WaitFor(first.Send("wait 1"), "Front gate");
            // Range(10, 17) gives minutes 10 through 26, so 17 gate pushes plus one system push
            // make 18 messages, which the second start's unread badge must show.
            foreach (var push in Enumerable.Range(10, 17).Select(minute => Push("NOTIFICATION", "Front gate", $"Gate opened {minute}", $"2026-12-13T11:{minute}:00Z"))
                         .Append(Push("SYSTEM", "Server news", "Maintenance tonight", "2026-12-13T09:00:00Z", 0)))
                first.Send(push);
            first.Send("wait 1");
        }
        // A second start has to read back what the first session stored.
        using (var app = phone.Start())
        {
            const string unread = @"Label: Inbox\s+\[\d+\] Label: 18\n";
            var screen = app.TapOn(app.Send("wait 2"), "Inbox");
            // Polls with up to ten one-second waits for the badge to reach 18 before asserting.
            for (var i = 0; i < 10 && !System.Text.RegularExpressions.Regex.IsMatch(screen, unread); i++)
                screen = app.Send("wait 1");
            Assert.Matches(unread, screen);
            // The system push is the oldest message by send time, so it lies past the first page
            // and shows only after Load More.
            Assert.DoesNotContain("Maintenance tonight", screen);
            screen = app.TapOn(screen, "Load More");
            Assert.Contains("Label: Maintenance tonight", screen);
            screen = app.TapOn(app.WaitFor(app.TapOn(screen, "FilterList"), "Filter by device"), "Front gate");
            Assert.DoesNotContain("Maintenance tonight", screen);
            // A long press selects a message; the selection bar's bin (icon 529) deletes it.
            screen = app.TapOn(app.Send("hold " + Phone.Number(screen, "Gate opened 26")), "529");
            // Clearing the filter shows the other device's message again.
            screen = app.TapOn(screen, "FilterListOff");
            Assert.Contains("Label: Maintenance tonight", screen);
            // Leaving the inbox for Favorites and coming back marks it read, so no unread count is
            // left beside the Inbox label.
            screen = app.TapOn(app.TapOn(screen, "Favorites"), "Inbox");
            // Only the held message, Gate opened 26, was deleted; Gate opened 25 remains.
            Assert.Contains("Label: Gate opened 25", screen);
            Assert.DoesNotContain("Gate opened 26", screen);
            Assert.DoesNotMatch(@"Label: Inbox\s+\[\d+\] Label: \d+\n", screen);

            // All of a filtered list selected and deleted: only that device's messages go, without asking to delete all.
            screen = app.TapOn(app.WaitFor(app.TapOn(app.TapOn(screen, "Load More"), "FilterList"), "Filter by device"), "Front gate");
            screen = app.TapOn(app.TapOn(app.Send("hold " + Phone.Number(screen, "Gate opened 25")), "611"), "529");
            // The filtered list held only the Front gate's messages, so deleting them all leaves
            // it empty.
            Assert.Contains("Label: No messages", screen);
        }
        // A new start still lists the system message, so deleting the filtered selection kept the
        // other device's messages stored.
        Assert.Contains("Label: Maintenance tonight", phone.Run("wait 2", "tap 25", "wait 1"));
    }

    [Fact]
    public void The_car_lists_the_devices_and_fires_a_device_action()
    {
        using var phone = WithFrontGate();
        // The Light favourite is stored in its own session before the car run starts.
        Favourite(phone, "Light");
        // The devices screen's action strip opens the favourites and the inbox.
        // The light is latching: the device's status, read again while the car shows its actions, turns it on.
        var transcript = phone.RunAll("wait 5", "car", "car 2", "car back", "car 3", "car back", "car 1", "car 2", "wait 6");
        // The car output numbers its rows and grid items in braces, and the car commands that
        // follow use those numbers.
        Assert.Contains("{1} Row: Front gate", transcript);
        Assert.Contains("Title: Favorites\n{1} Grid item: Front gate · Off", transcript);
        Assert.Contains("Title: Inbox\nNo messages", transcript);
        Assert.Contains("{2} Grid item: Light · Off", transcript);
        Assert.Contains("{2} Grid item: Light · On", Phone.Last(transcript));
    }

    [Fact]
    public void With_location_refused_the_car_shows_its_permissions_screen_until_the_person_allows_it()
    {
        using var phone = Phone.Registered();
        // SmartDeviceTests.AddDx gives the phone a Dx device before location is set to Denied.
        phone.Run(SmartDeviceTests.AddDx);
        var path = Path.Combine(phone.Dir, "permissions.json");
        // The Replace text must match the stored entry exactly, or the permission stays granted.
        File.WriteAllText(path, File.ReadAllText(path).Replace("ACCESS_FINE_LOCATION\":\"Granted", "ACCESS_FINE_LOCATION\":\"Denied"));
        using var app = phone.Start();
        // The activity asks again at start and is refused; so is the car's request, and the car stays on its Permissions screen.
        app.TapOn(app.Send("wait 0"), "Don't allow");
        Assert.Contains("Title: Permissions", app.Send("car"));
        Assert.Contains("Title: Permissions", app.TapOn(app.Send("car 1"), "Don't allow"));
        // Allowing location at the car's own request finally shows its device list.
        Assert.Contains("{1} Row: Dx · Gate device", app.TapOn(app.Send("car 1"), "Allow"));
    }

    [Fact]
    public void With_double_tap_required_in_the_car_one_tap_only_arms_the_action_and_a_double_tap_fires_it()
    {
        using var phone = WithFrontGate();
        using (var app = phone.Start())
        {
            app.Send("wait 4");
            var screen = app.TapOn(app.Send("tap 2"), "Double tap");
            // The double-tap switch is the node after the Android auto label. For example, if the
            // label is node 7, the tap goes to 8.
            app.Send("tap " + (int.Parse(Phone.Number(screen, "Android auto")) + 1));
            app.Send("back");
        }
        // A new start loads the saved setting. A single car tap on the Light then only shows the
        // double-tap toast and leaves the light Off.
        var transcript = phone.RunAll("wait 5", "car", "car 1", "car 2", "wait 3");
        Assert.Contains("── phone: car toast: Double tap to send activation", transcript);
        Assert.Contains("{2} Grid item: Light · Off", Phone.Last(transcript));
        // In a further run a double tap sends the action, and the re-read status turns the light
        // On.
        transcript = phone.RunAll("wait 5", "car", "car 1", "car doubletap 2", "wait 6");
        Assert.Contains("{2} Grid item: Light · On", Phone.Last(transcript));
    }

    [Fact]
    public void The_widget_shows_the_favourites_and_fires_the_one_tapped()
    {
        using var phone = WithFrontGate();
        Favourite(phone, "Gate", "Light");
        var transcript = phone.RunAll("wait 4", "widget", "widget 1", "wait 10");
        // The widget lists Light first, then Gate, each with its device's name.
        Assert.Contains("{1} Light · Front gate\n{2} Gate · Front gate", transcript);
        Assert.Contains("Status: Action sent\n{1} Light · Front gate [success]", transcript);
        Assert.Contains("{1} Light · Front gate", Phone.Last(transcript));
    }

    [Fact]
    public void With_double_tap_required_on_the_widget_one_tap_arms_the_action_and_a_second_fires_it()
    {
        using var phone = WithFrontGate();
        using (var app = phone.Start())
        {
            Favourite(app, "Light");
            var screen = app.TapOn(app.Send("tap 2"), "Double tap");
            // As in the car test, the switch sits one node after the Widget label.
            app.Send("tap " + (int.Parse(Phone.Number(screen, "Widget")) + 1));
            app.Send("back");
        }
        // Two single taps: the first arms the action in the touch state, and the second sends it.
        var transcript = phone.RunAll("wait 4", "widget", "widget 1", "widget 1", "wait 1");
        Assert.Contains("Status: Tap again to send action\n{1} Light · Front gate [touch]", transcript);
        Assert.Contains("Status: Action sent\n{1} Light · Front gate [success]", transcript);
    }

    [Fact]
    public void With_the_pin_asked_on_actions_a_widget_action_waits_for_the_pin_typed_into_its_notification()
    {
        using var phone = WithFrontGate();
        Favourite(phone, "Light");
        // PinOnActions first sets the PIN of 1234 and requires it on actions. The widget tap then
        // waits until the PIN is given through the notification's EnterSecurityPin action.
        var transcript = phone.RunAll([.. PinOnActions, "widget", "widget 1", "wait 2", "notification 1 EnterSecurityPin 1234", "wait 1"]);
        Assert.Contains("(1) Action activated: Enter pin [actions: EnterSecurityPin, EnterSecurityPinCancel]", transcript);
        Assert.Contains("Status: Action pending", transcript);
        // Only the transcript after the notification command is searched, so Action sent must
        // follow the PIN.
        Assert.Contains("Status: Action sent", transcript[transcript.IndexOf("> notification 1")..]);
    }

    [Fact]
    public void A_wrong_pin_in_the_notification_fails_the_widget_action()
    {
        using var phone = WithFrontGate();
        Favourite(phone, "Light");
        var transcript = phone.RunAll([.. PinOnActions, "widget", "widget 1", "wait 2", "notification 1 EnterSecurityPin 9999", "wait 1"]);
        // 9999 differs from the 1234 set by PinOnActions, so the text after it must show the
        // failure and no sent action.
        var afterPin = transcript[transcript.IndexOf("> notification 1")..];
        Assert.DoesNotContain("Action sent", afterPin);
        Assert.Contains("Status: Authentication failed", afterPin);
    }
}
