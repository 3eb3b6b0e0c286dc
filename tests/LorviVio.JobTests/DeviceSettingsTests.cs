/*
 * Drives the app's device settings pages through a scripted phone session by sending text commands
 * such as tap, type, wait and back, and asserting on the screen text each command returns. Most
 * tests register a phone, start the app and add a demo device through OpenDemoDeviceSettings
 * before going into its customise, admin or notification pages. Elements are addressed by
 * bracketed indices. Where the layout can shift, these are found by regex in the current screen
 * rather than hard-coded. Some tests also check files under phone.Dir, the app's database, or the
 * screen after the session is closed and run again.
 */
using System.Text.RegularExpressions;

namespace LorviVio.JobTests;

public class DeviceSettingsTests
{
    /// <summary>
    /// Finds the entry whose whole shown text is current, types text into it and returns the screen
    /// that follows. The pattern must reach the newline, so an entry that merely starts with
    /// current won't match, and Regex.Escape keeps characters such as dots literal. For example,
    /// "[7] FixedFontSizeEntry: Demo device\n" yields 7 and sends "type 7 Front gate". If no line
    /// matches, the test fails and prints the screen.
    /// </summary>
    static string TypeInto(Phone.Session app, string screen, string current, string text)
    {
        var match = Regex.Match(screen, @"\[(\d+)\] \w*Entry: " + Regex.Escape(current) + "\n");
        Assert.True(match.Success, $"no entry showing `{current}`:\n{screen}");
        return app.Send($"type {match.Groups[1].Value} {text}");
    }

    /// <summary>Adds the add-device page's demo device of the kind given and opens its settings menu.</summary>
    static string OpenDemoDeviceSettings(Phone.Session app, string kind)
    {
        // The scan's two devices join the list above the demo button and renumber it: tap once they are in.
        var screen = app.WaitFor(app.TapOn(app.Send("wait 0"), "Add smart device"), "Garage device");
        // The kind chosen in the Select device list decides which demo device is added, such as Dx
        // or G-ULTRA.
        screen = app.TapOn(app.WaitFor(app.TapOn(screen, "Demo device"), "Select device"), kind, last: false);
        // Waits for the My devices list before opening the new demo device's page.
        screen = app.TapOn(app.WaitFor(screen, "My devices"), "Demo device", last: false);
        return app.TapOn(screen, "Settings");
    }

    [Fact]
    public void The_settings_menu_of_a_smart_device_offers_customising_the_device_and_its_actions()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = OpenDemoDeviceSettings(app, "Dx");
        Assert.Contains("=== Demo device ===", screen);
        Assert.Contains("Label: Customise device", screen);
        Assert.Contains("Label: Customise actions", screen);
        // A Dx offers no Notifications entry, while the G-ULTRA test below does open one.
        Assert.DoesNotContain("Label: Notifications", screen);
    }

    [Fact]
    public void Renaming_a_device_shows_the_new_name_in_the_preview_and_on_its_detail_page()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = app.TapOn(OpenDemoDeviceSettings(app, "Dx"), "Customise device", last: false);
        screen = TypeInto(app, screen, "Demo device", "Front gate");
        // The preview keeps the Dx image directly above the renamed label, and the pattern
        // requires the two lines to be adjacent.
        Assert.Matches(@"Image: File: device_dx.png\n\s*\[\d+\] Label: Front gate", screen);
        app.Send("back");
        Assert.Contains("=== Front gate ===", app.Send("wait 1"));                     // the settings menu's title
        app.Send("back");
        // The detail page shows the new name both as its title and as a label further down.
        Assert.Matches(@"=== Front gate ===(.|\n)*Label: Front gate", app.Send("wait 1"));
    }

    [Fact]
    public void A_picture_from_the_gallery_becomes_the_device_image_on_the_devices_tab_and_stays_after_a_restart()
    {
        using var phone = Phone.Registered();
        // The picture is placed in the phone's Pictures folder before the app starts, so the
        // gallery can offer gate.png.
        Directory.CreateDirectory(Path.Combine(phone.Dir, "Pictures"));
        File.WriteAllBytes(Path.Combine(phone.Dir, "Pictures", "gate.png"), Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
        using (var app = phone.Start())
        {
            var screen = app.TapOn(OpenDemoDeviceSettings(app, "Dx"), "Customise device", last: false);
            screen = app.TapOn(app.TapOn(screen, "Select from gallery", last: false), "gate.png", last: false);
            // The chosen image is shown from a DeviceImages path, not from Pictures.
            Assert.Matches(@"Image: File: \S*/DeviceImages/\S*\.png\n\s*\[\d+\] Label: Demo device", screen);
        }
        // The using block has ended the first session, so this check runs a fresh one and shows
        // that the image survived.
        Assert.Matches(@"Image: File: \S*/DeviceImages/\S*\.png\n\s*\[\d+\] Label: Demo device", phone.Run("wait 1"));
    }

    [Fact]
    public void An_emptied_device_name_is_not_stored()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = app.TapOn(OpenDemoDeviceSettings(app, "Dx"), "Customise device", last: false);
        Assert.Contains("=== Customise device ===", screen);
        // Clearing the name leaves the entry showing text that begins with a parenthesis rather
        // than an empty value.
        Assert.Contains("Entry: (", TypeInto(app, screen, "Demo device", ""));
        app.Send("back");
        // The title is still Demo device after going back, so the empty name was not kept.
        Assert.Contains("=== Demo device ===", app.Send("wait 1"));
    }

    [Fact]
    public void The_administrators_of_a_scanned_dx_are_read_from_the_device()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        // Home -> Add smart device, wait for the scan, tap the Dx row's add indicator, back home.
        foreach (var input in new[] { "tap 10", "wait 3", "tap 9", "wait 4", "back" })
            app.Send(input);
        var screen = app.TapOn(app.TapOn(app.Send("wait 1"), "Dx", last: false), "Settings");
        screen = app.TapOn(screen, "Devices admins", last: false);
        // The admin list is read from the device, so the loop polls for up to 20 one-step waits.
        // If the name has not appeared by then, the assertion below fails.
        for (var i = 0; i < 20 && !screen.Contains("Ben Botha"); i++)
            screen = app.Send("wait 1");
        // The admin's number must be the line directly after the name.
        Assert.Matches(@"Label: Ben Botha\n\s*\[\d+\] Label: 27831234568\n", screen);
    }

    [Fact]
    public void Customising_a_smart_action_renames_it_and_recolours_its_icon()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = app.TapOn(OpenDemoDeviceSettings(app, "Dx"), "Customise actions", last: false);
        screen = app.TapOn(screen, "Pedestrian", last: false);
        Assert.Contains("=== Pedestrian ===", screen);
        screen = TypeInto(app, screen, "Pedestrian", "Side gate");
        // The colour circles follow the icon colour label: green, pink, orange, teal, purple, blue.
        var pink = int.Parse(Regex.Match(screen, @"\[(\d+)\] Label: Icon colour").Groups[1].Value) + 2;
        screen = app.Send($"tap {pink}");
        // The new colour becomes the prefix of the action's icon file.
        Assert.Contains("Image: File: pink_ped.png", screen);
        app.Send("back");
        screen = app.Send("wait 1");
        Assert.Contains("=== Select actions ===", screen);
        Assert.Contains("Label: Side gate", screen);

        // A second action opens as itself and takes its own colour; the device page shows both.
        screen = app.TapOn(screen, "Keep open");
        Assert.Contains("=== Keep open ===", screen);
        // Purple is the fifth circle, so a label at [20] gives tap 25.
        var purple = int.Parse(Regex.Match(screen, @"\[(\d+)\] Label: Icon colour").Groups[1].Value) + 5;
        Assert.Contains("Image: File: purple_keep_open.png", app.Send($"tap {purple}"));
        // Three backs climb from the action page through Select actions and the two Demo device
        // pages, checking each title on the way.
        foreach (var page in new[] { "Select actions", "Demo device", "Demo device" })
            Assert.Contains($"=== {page} ===", app.Send("back"));
        screen = app.Send("wait 1");
        // The device page shows each action's label directly above its own recoloured icon.
        Assert.Matches(@"Label: Keep open\n\s*\[\d+\] Image: File: purple_keep_open.png", screen);
        Assert.Matches(@"Label: Side gate\n\s*\[\d+\] Image: File: pink_ped.png", screen);
    }

    [Fact]
    public void Customising_an_ultra_io_sets_its_on_colour_and_its_icon()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = app.TapOn(OpenDemoDeviceSettings(app, "G-ULTRA"), "Customise actions", last: false);
        screen = app.TapOn(screen, "Io status", last: false);
        // An IO without a chosen colour uses the none_ prefix on its icon.
        Assert.Contains("Image: File: none_dx_status_unknown.png", screen);
        // The colour page's third choice is blue.
        screen = app.TapOn(screen, "Open", last: false);
        // The index is absolute and relies on blue being at position 3 on this page.
        app.Send("tap 3");
        screen = app.Send("wait 1");
        Assert.Matches(@"Label: Open\n\[\d+\] Image: File: blue_dx_status_unknown.png", screen);
        screen = app.TapOn(screen, "Settings", last: false);
        Assert.Contains("Label: Select io icon", screen);
        // The icon picked here takes the blue already chosen, which gives blue_gsm_door.
        screen = app.TapOn(screen, "File: gsm_door.png", last: false);
        Assert.Contains("Image: File: blue_gsm_door.png", screen);

        // A second IO opens as itself; its new name and icon show on the device page.
        app.Send("back");
        screen = app.TapOn(app.Send("wait 1"), "Pedestrian");
        Assert.Contains("Image: File: none_gsm_gate_pedestrian.png", screen);
        // The second IO's name entry is found by its type rather than its text.
        var name = Regex.Match(screen, @"\[(\d+)\] FixedFontSizeEntry").Groups[1].Value;
        screen = app.TapOn(app.Send($"type {name} Side gate"), "Settings");
        app.TapOn(screen, "File: gsm_door.png");
        foreach (var page in new[] { "Select actions", "Demo device", "Demo device" })
            Assert.Contains($"=== {page} ===", app.Send("back"));
        // The second IO gets the gray_ prefix rather than blue, so the first IO's colour did not
        // carry over.
        Assert.Matches(@"Label: Side gate\n\s*\[\d+\] Image: File: gray_gsm_door.png", app.Send("wait 1"));
    }

    [Fact]
    public void An_ultra_device_notification_tone_and_read_out_switch_are_kept_and_used_by_its_next_push()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = OpenDemoDeviceSettings(app, "G-ULTRA");
        screen = app.TapOn(screen, "Notifications");
        screen = app.TapOn(screen, "Notification tone", last: false);
        // The Default tone starts out selected.
        Assert.Contains("Item 1 (selected)\n  [2] Label: Default", screen);
        app.TapOn(screen, "Carme", last: false);
        app.Send("back");
        screen = app.Send("wait 1");
        Assert.Contains("Label: Notification tone\n  [3] Label: Carme", screen);
        // The switch's index is read from the line directly under its label.
        var readName = Regex.Match(screen, @"Label: Read device name\n\s*\[(\d+)\] Switch").Groups[1].Value;
        app.Send($"tap {readName}");
        app.Send("wait 1");
        int deviceId;
        // The demo device's id comes from the app database file, so the push below addresses that
        // device.
        using (var database = new SQLite.SQLiteConnection(Path.Combine(phone.Dir, "files", "DatabaseV2.db3")))
            deviceId = database.ExecuteScalar<int>("select DeviceId from OperatorModelDbV2 where IsDemoOperator = ?", true);
        // The push screen and the following wait are joined, so the phone's output counts from
        // either command.
        screen = app.Send($$"""push {"title": "Demo device", "alert": "Gate opened", "TIME_SENT": "2026-12-13T11:00:00Z", "DEVICE_ID": "{{deviceId}}", "NOTIFICATION_TYPE": "NOTIFICATION"}""") + app.Send("wait 1");
        // The push plays the tone stored earlier.
        Assert.Contains("── phone: plays tone: Carme", screen);
        // The switch turned on above makes the push read out the device name.
        Assert.Contains("speaks: Demo device", screen);
    }
}
