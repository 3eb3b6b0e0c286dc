using System.Text.Json;
using System.Text.Json.Nodes;

namespace LorviVio.JobTests;

/// <summary>Smart (Bluetooth) devices: the simulated Dx (closest) and SDO4 SMART of stubs/Shiny.BluetoothLE/peripherals.json.</summary>
public class SmartDeviceTests
{
    /// <summary>Home -> Add smart device, wait for the scan, tap the Dx row's add indicator, wait for the add.</summary>
    internal static readonly string[] AddDx = ["tap 10", "wait 3", "tap 9", "wait 4"];

    /// <summary>A registered phone (or <paramref name="phone"/>) whose Bluetooth devices are the default ones changed by <paramref name="edit"/>.</summary>
    internal static Phone PhoneWith(Action<JsonArray> edit, Phone phone = null)
    {
        phone ??= Phone.Registered();
        var dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs")))
            dir = Path.GetDirectoryName(dir)!;
        var peripherals = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "stubs", "Shiny.BluetoothLE", "peripherals.json")),
            documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })!.AsArray();
        edit(peripherals);
        File.WriteAllText(Path.Combine(phone.Dir, "peripherals.json"), peripherals.ToJsonString());
        return phone;
    }

    [Fact]
    public void A_scan_lists_the_devices_around_flags_the_closest_and_adds_the_tapped_one()
    {
        using var phone = Phone.Registered();
        var screen = phone.Run(AddDx);
        Assert.Contains("Label: Device added", screen);
        Assert.Matches(@"Image: File: signal.png\s+\[\d+\] Label: Dx\s+\[\d+\] Label: Gate device\s+\[\d+\] Image: File: operator_added_indicator.png", screen);
        Assert.Matches(@"Image: \s+\[\d+\] Label: SDO4 SMART", screen);
    }

    [Fact]
    public void A_scan_that_finds_nothing_for_15_seconds_opens_the_no_devices_found_help()
    {
        using var phone = PhoneWith(peripherals => peripherals.Clear());
        var screen = phone.Run("tap 10", "wait 16");
        Assert.Contains("=== No devices found page ===", screen);
        Assert.Contains("Label: No devices found vicinity", screen);
    }

    [Fact]
    public void With_the_bluetooth_scan_permission_refused_the_scan_finds_no_device()
    {
        using var phone = Phone.Registered();
        var path = Path.Combine(phone.Dir, "permissions.json");
        File.WriteAllText(path, File.ReadAllText(path).Replace("\"android.permission.BLUETOOTH_SCAN\":\"Granted\"", "\"android.permission.BLUETOOTH_SCAN\":\"Denied\""));
        // Not granted, it is asked for again at start: refused.
        var screen = phone.Run("tap 2", "tap 10", "wait 3");
        Assert.Contains("=== Add smart device ===", screen);
        Assert.DoesNotContain("Garage device", screen);
    }

    /// <summary>The number of the action row (its Tappable) whose label is <paramref name="label"/>.</summary>
    internal static string Row(string screen, string label) =>
        System.Text.RegularExpressions.Regex.Match(screen, $@"\[(\d+)\] Tappable:\n\s*\[\d+\] Label: {label}\n").Groups[1].Value;

    [Fact]
    public void The_device_page_sends_an_action_that_opens_the_gate_and_a_long_press_makes_it_a_favourite()
    {
        using var phone = Phone.Registered();
        phone.Run(AddDx);
        using var app = phone.Start();
        // The favourites tab is opened (and so listening) before the favourite is added.
        var screen = app.TapOn(app.TapOn(app.Send("wait 2"), "Favorites"), "Home");
        screen = app.TapOn(screen, "Dx");
        for (var i = 0; i < 10 && Row(screen, "Open close") == ""; i++)
            screen = app.Send("wait 1");
        var row = Row(screen, "Open close");
        app.Send($"tap {row}");
        var opened = app.Send("wait 3");
        for (var i = 0; i < 5 && !opened.Contains("dx_status_open.png"); i++)
            opened = app.Send("wait 1");
        Assert.Contains("=== Dx ===", opened);
        Assert.Matches(@"Image: File: dx_status_open.png\s+\[10\] Label: Open\n", opened);
        app.Send($"hold {row}");
        Assert.Contains("toast: Added to favorites", app.Send("tap 4"));
        app.Send("back");
        Assert.Contains("Label: Open close\n", app.TapOn(app.Send("wait 1"), "Favorites"));
    }

    [Fact]
    public void A_second_touch_on_an_action_still_waiting_for_a_slow_device_cancels_it()
    {
        using var phone = Phone.Registered();
        phone.Run(AddDx);
        PhoneWith(peripherals => peripherals[0]!["firmware"]!["replyDelayMs"] = 450, phone);
        using var app = phone.Start();
        app.Send("wait 2");
        var screen = app.WaitFor(app.Send("tap 12"), "Open close");
        // A double tap's first touch sends the action; its second finds it pending and cancels it.
        app.Send($"doubletap {Row(screen, "Open close")}");
        screen = app.Send("wait 3");
        Assert.Contains("Image: File: dx_status_closed.png", screen);
        Assert.DoesNotContain("dx_status_open.png", screen);
    }

    [Fact]
    public void A_trigger_the_device_no_longer_allows_the_user_is_refused_and_the_action_shows_the_failure()
    {
        using var phone = Phone.Registered();
        phone.Run(AddDx);
        // After the add the device's admin takes Open close (bit 11 of a Dx user's activation bitmask) off Ann.
        PhoneWith(peripherals => peripherals[0]!["firmware"]!["users"]![0]!["activationBitmask"] = 32767 & ~(1 << 11), phone);
        using var app = phone.Start();
        app.Send("wait 2");
        var screen = app.WaitFor(app.Send("tap 12"), "Open close");
        // The refused action's frame shows the failure (a cross) for two seconds after the answer's long vibration; the
        // gate stays closed.
        screen = app.SendUntil($"tap {Row(screen, "Open close")}", "vibrates 500 ms", 20);
        Assert.Matches(@"Label: Open close\n\s*\[\d+\] Label: Close\n", screen);
        Assert.Contains("Image: File: dx_status_closed.png", screen);
        // A pull reads the device's configuration again: the action is gone and the refresh ends.
        screen = app.Send("pull " + Phone.Number(app.Send("wait 2"), "(tap to pull down)"));
        for (var i = 0; i < 10 && screen.Contains("ActivityIndicator: busy"); i++)
            screen = app.Send("wait 1");
        Assert.DoesNotContain("ActivityIndicator: busy", screen);
        Assert.DoesNotContain("Label: Open close", screen);
    }

    [Fact]
    public void An_action_sent_to_a_device_no_longer_in_range_shows_the_failure_then_its_icon_again()
    {
        using var phone = Phone.Registered();
        phone.Run(AddDx);
        PhoneWith(peripherals => peripherals.Clear(), phone);
        using var app = phone.Start();
        app.Send("wait 2");
        var screen = app.WaitFor(app.Send("tap 12"), "Open close");
        screen = app.SendUntil($"tap {Row(screen, "Open close")}", "vibrates 500 ms", 20);
        Assert.Matches(@"Label: Open close\n\s*\[\d+\] Label: Close\n", screen);
        Assert.Matches(@"Label: Open close\n\s*\[\d+\] Image: File: blue_trg.png\n", app.Send("wait 3"));
    }

    [Fact]
    public void A_battery_fault_in_the_advert_shows_on_the_overlay_raises_a_local_alert_and_lands_in_the_inbox()
    {
        // Both devices are added and in range, each with two faults in one advert: the Dx its battery and mains, the
        // SDO4 SMART a collision and an imbalance (its run-time bit is clear).
        using var phone = PhoneWith(peripherals => { peripherals[0]!["firmware"]!["notificationFlags1"] = 3; peripherals[1]!["firmware"]!["notificationFlags1"] = 5; });
        var added = phone.RunAll([.. AddDx, "tap 14", "wait 4"]);
        var transcript = phone.RunAll("wait 2", "tap 17", "wait 2", "back", "tap 12", "wait 2", "tap 8");
        Assert.Matches(@"Image: File: sdo_status_closed.png\s+\[\d+\] Label: Closed", transcript.Split("\n> ")[^5]);
        var actions = transcript.Split("\n> ")[^2];
        Assert.Matches(@"Label: Battery\s+\[\d+\] Label: Low", actions);
        var inbox = Phone.Last(transcript);
        Assert.Contains("Dx Battery error: Check battery", added + transcript);
        Assert.Contains("SDO4 SMART Collision: Collision detected", added + transcript);
        Assert.Contains("Dx Mains: Mains problem", added + transcript);
        Assert.Contains("SDO4 SMART Door error: Imbalance detected", added + transcript);
        Assert.DoesNotContain("Run time exceeded", added + transcript);
        Assert.Matches(@"Label: Battery error\s+\[\d+\] Label: Check battery", inbox);
        Assert.Matches(@"Label: Mains\s+\[\d+\] Label: Mains problem", inbox);
    }

    [Fact]
    public void A_user_the_device_no_longer_knows_is_sent_to_the_not_registered_help_at_each_tap()
    {
        using var phone = Phone.Registered();
        phone.Run(AddDx);
        PhoneWith(peripherals => peripherals[0]!["firmware"]!["users"]![0]!["phoneNumber"] = "+27820000000", phone);
        using var app = phone.Start();
        app.Send("wait 2");
        var screen = app.WaitFor(app.Send("tap 12"), "Open close");
        var row = Row(screen, "Open close");
        // The device answers both taps alike (authentication failed).
        Assert.Contains("=== No devices found page ===", app.SendUntil($"tap {row}", "No devices found page", 20));
        app.Send("back");
        Assert.Contains("=== No devices found page ===", app.SendUntil($"tap {row}", "No devices found page", 20));
    }

    [Fact]
    public void A_phone_number_the_device_does_not_know_is_sent_to_the_not_registered_help_and_nothing_is_added()
    {
        using var phone = PhoneWith(peripherals => peripherals[0]!["firmware"]!["users"]![0]!["phoneNumber"] = "+27820000000");
        var transcript = phone.RunAll([.. AddDx, "back", "back"]);
        Assert.Contains("=== No devices found page ===", transcript.Split("\n> ")[^3]);
        Assert.Contains("Label: No devices yet", Phone.Last(transcript));
    }
}
