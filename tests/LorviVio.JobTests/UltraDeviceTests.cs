using System.Text.Json.Nodes;

namespace LorviVio.JobTests;

public class UltraDeviceTests
{
    const string Owner = "+27821234567";

    /// <summary>A registered phone whose server keeps the Ultra device "Farm Gate" (id 501) with Ann as a user:
    /// IO 1 a gate action, IO 2 a latching yard light (off), IO 3 the gate status (open).</summary>
    static Phone PhoneWithUltra(bool admin = true, bool online = true, int refreshSeconds = 1)
    {
        var phone = Phone.Registered();
        EditServer(phone, state => state["GsmDevices"] = new JsonArray(new JsonObject
        {
            ["DeviceId"] = 501, ["Name"] = "Farm Gate", ["DeviceType"] = 16, ["Imei"] = "356000000000501",
            ["RefreshPermission"] = refreshSeconds, ["Online"] = online, ["SimNumber"] = "+27830000501", ["Signal"] = 4,
            ["Voltage"] = "12.6", ["Antenna"] = 1, ["Firmware"] = "4.2.1",
            ["Users"] = new JsonArray(new JsonObject { ["Number"] = Owner, ["Muted"] = false, ["Admin"] = admin }),
            ["Ios"] = new JsonArray(
                Io(1, "Gate", 1, "", "", 10, 0),
                Io(2, "Yard light", 3, "On", "Off", 17, 0),
                Io(3, "Gate status", 4, "Open", "Closed", 0, 1))
        }));
        return phone;
    }

    static JsonObject Io(int number, string name, int type, string on, string off, int image, int state) => new()
    {
        ["IoNumber"] = number, ["Name"] = name, ["Type"] = type, ["OnStateName"] = on, ["OffStateName"] = off,
        ["ButtonImageId"] = image, ["OnStateColor"] = 1, ["OffStateColor"] = 2, ["State"] = state
    };

    static string StatePath(Phone phone) => Path.Combine(phone.Dir, "server", "state.json");

    /// <summary>Changes the server's state while the app (and so the server) is stopped.</summary>
    static void EditServer(Phone phone, Action<JsonNode> edit)
    {
        var state = JsonNode.Parse(File.ReadAllText(StatePath(phone)))!;
        edit(state);
        File.WriteAllText(StatePath(phone), state.ToJsonString());
    }

    static JsonNode Server(Phone phone) => JsonNode.Parse(File.ReadAllText(StatePath(phone)))!;

    /// <summary>The screen's label following the label <paramref name="label"/>.</summary>
    static string After(string screen, string label)
    {
        var lines = screen.Split('\n');
        var at = Array.FindIndex(lines, l => l.EndsWith($"Label: {label}"));
        return at < 0 ? null : lines.Skip(at + 1).FirstOrDefault(l => l.Contains("Label: "))?.Split("Label: ")[1];
    }

    // With the configuration request at start, the Ultra device the server lists for the number appears
    // on Home; its detail shows the IO states read from the device, and a latching action switches its output.
    [Fact]
    public void The_servers_ultra_device_opens_with_its_io_states_and_an_action_switches_the_yard_light()
    {
        using var phone = PhoneWithUltra();
        var home = phone.Run("wait 1");
        Assert.Matches(@"Label: Farm Gate\s+\[\d+\] Label: Gsm device\n", home);

        using var app = phone.Start();
        app.Send("wait 1");
        var detail = app.Send("tap 12");
        Assert.Contains("=== Farm Gate ===", detail);
        Assert.Equal("Open", After(detail, "Gate status"));
        Assert.Equal("Off", After(detail, "Yard light"));

        Assert.Equal("Done", After(app.Send("tap 15"), "Yard light"));
        Assert.Equal("On", After(app.Send("wait 3"), "Yard light"));
    }

    // The Info tab shows what the device reports; an SMS command opens the composer to the device's number.
    [Fact]
    public void The_info_tab_shows_the_device_status_and_an_sms_command_goes_to_the_devices_number()
    {
        using var phone = PhoneWithUltra();
        // Run ussd twice: *100#, then OK on an empty entry, which sends nothing.
        var screens = phone.RunAll("wait 1", "tap 12", "tap 9", "tap 10", "tap 12", "tap 42", "type 3 *100#", "tap 5", "tap 42", "tap 5", "wait 1");
        var info = screens.Split("> tap 9\n")[1];
        Assert.Contains("Label: G-ULTRA 4G", info);
        Assert.Contains("Label: 12.6 V", info);
        Assert.Contains("Label: 4.2.1", info);
        Assert.Contains("Label: Online", info);
        Assert.Contains("Label: +27830000501", info);
        Assert.Contains("── phone: SMS composer to +27830000501: REBOOT", screens.Split("> tap 42\n")[0]);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(screens, "SMS composer to \\+27830000501: RUNUSSD"));
        Assert.Contains("RUNUSSD.*100#", screens.Split("> tap 42\n")[1]);
    }

    // A push for the device shows in the detail page's own inbox; an airtime push fills the network balance.
    [Fact]
    public void A_push_for_the_device_shows_in_its_inbox_and_an_airtime_push_fills_the_network_balance()
    {
        using var phone = PhoneWithUltra();
        var screens = phone.RunAll("wait 1", "tap 12", NotificationsWidgetCarTests.Push("NOTIFICATION", "Farm Gate", "Gate opened", "2026-12-13T11:00:00Z", 501),
            "wait 1", "tap 8", "tap 9", NotificationsWidgetCarTests.Push("AIRTIME", "Farm Gate", "Call: 12 SMS: 30", "2026-12-13T11:05:00Z", 501));
        Assert.Contains("Label: Gate opened", screens.Split("> tap 8\n")[1]);
        Assert.Equal("12", After(Phone.Last(screens), "Ultra info call tokens remaining"));
        Assert.Equal("30", After(Phone.Last(screens), "Ultra info sms tokens remaining"));
    }

    // Rules: only a device administrator gets the Info and SMS tabs; an offline device's states read Unknown
    // and an action on it fails.
    [Fact]
    public void A_user_who_is_not_admin_gets_no_device_info_and_an_offline_device_shows_unknown_and_fails_the_action()
    {
        using (var user = PhoneWithUltra(admin: false))
        {
            // The Info and SMS headers switch the tab (the actions go) to an empty page.
            using var userApp = user.Start();
            var userDetail = userApp.TapOn(userApp.Send("wait 0"), "Farm Gate");
            foreach (var tab in new[] { "Info", "SMS" })
            {
                var screen = userApp.TapOn(userDetail, tab);
                Assert.Contains("=== Farm Gate ===", screen);
                Assert.DoesNotContain("Label: Gate status", screen);
                Assert.DoesNotContain("Label: Device status", screen);
                Assert.DoesNotContain("Reboot device", screen);
            }
        }

        using var phone = PhoneWithUltra(online: false);
        using var app = phone.Start();
        var detail = app.TapOn(app.Send("wait 0"), "Farm Gate");
        Assert.Equal("Unknown", After(detail, "Yard light"));
        Assert.Equal("Close", After(app.Send("tap 19"), "Gate"));
    }

    // The configuration refresh at start: an IO the user renamed keeps its name; a device the server no longer
    // lists for the number is removed.
    [Fact]
    public void A_configuration_refresh_keeps_a_renamed_io_and_drops_a_device_the_server_no_longer_lists()
    {
        using var phone = PhoneWithUltra();
        phone.Run("wait 1", "tap 12", "tap 5", "tap 6", "tap 12", "type 2 Main gate", "back", "back", "back", "back");

        var detail = phone.Run("wait 1", "tap 12");
        Assert.Contains("Label: Main gate", detail);
        Assert.DoesNotContain("Label: Gate\n", detail);

        EditServer(phone, state => state["GsmDevices"]![0]!["Users"] = new JsonArray());
        Assert.DoesNotContain("Farm Gate", phone.Run("wait 1"));
    }

    // GSM demo devices: a demo G-ULTRA is added from the Add-device demo list, survives the configuration refresh,
    // runs its actions without a server and refuses SMS commands.
    [Fact]
    public void A_demo_g_ultra_is_added_runs_an_action_and_refuses_sms_commands()
    {
        using var phone = Phone.Registered();
        // The scan's two devices join the list above the demo button and renumber it: tap once they are in.
        using (var add = phone.Start())
            Assert.Contains("Label: Demo device", add.TapOn(add.TapOn(add.WaitFor(add.Send("tap 10"), "Garage device"), "Demo device"), "G-ULTRA"));

        using var app = phone.Start();
        app.Send("wait 1");
        var detail = app.Send("tap 12");
        Assert.Contains("=== Demo device ===", detail);
        Assert.Equal("Done", After(app.Send("tap 19"), "Pedestrian"));
        app.Send("tap 10");
        Assert.Contains("── toast: Not supported in demo mode", app.Send("tap 12"));
    }

    // Ultra settings "Fetch permissions" asks the server again and goes home; leaving the app out of battery
    // optimisation takes the item away; blocking notifications for one device and for all is told to the server and
    // read back from it.
    [Fact]
    public void Ultra_settings_fetch_permissions_battery_optimisation_and_block_notifications_for_one_device_and_for_all()
    {
        using var phone = PhoneWithUltra();
        Assert.Contains("Label: Farm Gate", phone.Run("wait 1", "tap 2", "tap 36", "tap 4"));

        var battery = phone.RunAll("wait 1", "tap 2", "tap 36", "tap 14", "tap 1");
        Assert.Contains("── system: Let ", battery.Split("> tap 14\n")[1]);
        Assert.DoesNotContain("Disable battery optimization", Phone.Last(battery));

        var manage = phone.Run("wait 1", "tap 2", "tap 36", "tap 9", "tap 6");
        Assert.Contains("Label: NotificationsOff", manage);
        Assert.Contains("Label: Gsm device\n", manage);
        Assert.DoesNotContain("GsmDeviceDescription", manage);
        Assert.True((bool)Server(phone)["GsmDevices"]![0]!["Users"]![0]!["Muted"]!);

        phone.Run("wait 1", "tap 2", "tap 36", "tap 9", "tap 6", "tap 1", "back", "wait 1");
        var again = phone.Run("wait 1", "tap 2", "tap 36", "tap 9");
        Assert.Contains("Switch: on", again);
        Assert.True((bool)Server(phone)["GsmDevices"]![0]!["Users"]![0]!["Muted"]!);
    }
}
