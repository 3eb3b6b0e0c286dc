/*
 * Drives the app on a registered test phone through access sharing and checks the screens it shows
 * and the shares it leaves in the server's state file. Each test edits server/state.json through
 * Seed before calling Start, so the app finds the seeded shares, devices and logs when it starts.
 * Send and TapOn return the screen as text, and the assertions match labels in that text.
 * Afterwards ServerShare, or a direct read of the same file, shows what the app sent to the
 * server. Share builds a default one-user share, which DxShare and several tests adjust before
 * seeding it.
 */
using System.Text.Json.Nodes;
using DranoNoRemote.Models.AccessSharing.V1;
using LorviVio.Database.Models.V2;
using LorviVio.Enums;
using LorviVio.Firmware.Enums;
using Newtonsoft.Json;

namespace LorviVio.JobTests;

/// <summary>
/// Access sharing between Ann (the registered phone, +27821234567) and Bob (+27829990000), who meet on the phone's
/// server: what Bob's side did is put into the server's state before the app starts.
/// </summary>
public class AccessSharingTests
{
    const string Ann = "+27821234567";
    const string Bob = "+27829990000";
    /// <summary>
    /// Every share built by Share carries this guid, and the access logs seeded in the logs test
    /// point at it through AccessGuid, so they belong to the seeded share.
    /// </summary>
    const string ShareGuid = "11111111-2222-3333-4444-555555555555";

    [Fact]
    public void A_pending_share_is_announced_at_start_and_accepting_it_in_the_hub_tells_the_server()
    {
        using var phone = Phone.Registered();
        Seed(phone, state => state["SharedAccesses"] = new JsonArray(Share(owner: Bob, user: Ann)));
        using var app = phone.Start();

        // Ann's unaccepted user entry on Bob's share makes the start show the granted prompt; Ok
        // then leads to the hub, which lists the share under the owner's name.
        var screen = app.Send("wait 3");
        Assert.Contains("Label: Access share granted", screen);
        screen = app.TapOn(screen, "Ok");
        screen = app.Send("wait 2");
        Assert.Contains("=== Visitor access sharing ===", screen);
        Assert.Contains("Label: Bob Jones", screen);

        screen = app.TapOn(screen, "Accept");
        screen = app.Send("wait 1");
        Assert.DoesNotContain("Label: Accept", screen);
        // ServerShare also requires exactly one share in the state, so accepting must update the
        // seeded share rather than add another.
        Assert.True((bool)ServerShare(phone)["Users"]![0]!["Accepted"]!);
    }

    [Fact]
    public void Ann_who_accepted_a_share_is_not_asked_again_while_another_user_of_it_is_pending()
    {
        using var phone = Phone.Registered();
        var share = Share(owner: Bob, user: Ann);
        var users = share["Users"]!.AsArray();
        users[0]!["Accepted"] = true;
        // DeepClone makes an independent copy: a JsonNode can have only one parent, so adding
        // users[0] itself to the array again would throw. The copy then becomes a second, pending
        // user with its own id and number.
        var other = users[0]!.DeepClone();
        (other["Accepted"], other["UserId"], other["User"]!["Number"]) = (false, 3, "+27825550000");
        users.Add(other);
        Seed(phone, state => state["SharedAccesses"] = new JsonArray(share));
        using var app = phone.Start();

        var screen = app.Send("wait 3");
        Assert.Contains("=== Home ===", screen);
        Assert.DoesNotContain("Access share granted", screen);
        // The pending badge, the "!" label that the next test relies on, must be absent too: only
        // the other user is pending, and that user is not Ann.
        Assert.DoesNotContain("Label: !", screen);
    }

    [Fact]
    public void Declining_the_start_prompt_leaves_the_badge_and_rejecting_the_share_takes_ann_off_it()
    {
        using var phone = Phone.Registered();
        Seed(phone, state => state["SharedAccesses"] = new JsonArray(Share(owner: Bob, user: Ann)));
        using var app = phone.Start();

        var screen = app.Send("wait 3");
        // Cancel dismisses the start prompt without answering the share, so the share stays
        // pending and the home keeps its badge.
        screen = app.TapOn(screen, "Cancel");
        Assert.Contains("=== Home ===", screen);
        Assert.Contains("Label: !", screen);

        screen = app.TapOn(screen, "More");
        screen = app.TapOn(screen, "Snackbar access sharing");
        screen = app.Send("wait 2");
        screen = app.TapOn(screen, "Reject");
        app.Send("wait 1");
        // Rejecting marks Ann's user entry Removed on the server; the entry itself is still there
        // to be read.
        Assert.True((bool)ServerShare(phone)["Users"]![0]!["Removed"]!);
    }

    [Fact]
    public void The_owner_revokes_a_share_from_the_hub_reinstates_it_and_deletes_it()
    {
        using var phone = Phone.Registered();
        Seed(phone, state => state["SharedAccesses"] = new JsonArray(Share(owner: Ann, user: Bob)));
        using var app = phone.Start();

        // Ann owns this share, so it appears on the shared-with-others tab under Bob's name.
        var screen = OpenSharedWithOthers(app);
        screen = app.TapOn(screen, "Revoke");
        screen = app.Send("wait 1");
        Assert.Contains("Label: Access revoked", screen);
        Assert.Contains("Label: Reinstate shared access", screen);
        // Revoking sets the flag on the share itself, not on its user.
        Assert.True((bool)ServerShare(phone)["AccessRevoked"]!);

        screen = app.TapOn(screen, "Reinstate shared access");
        screen = app.Send("wait 1");
        Assert.DoesNotContain("Label: Access revoked", screen);
        Assert.False((bool)ServerShare(phone)["AccessRevoked"]!);

        // Delete is offered on a revoked share.
        screen = app.TapOn(screen, "Revoke");
        // Delete is tapped on the screen shown a second after the revoke, once the page offers it.
        screen = app.TapOn(app.Send("wait 1"), "Delete");
        screen = app.Send("wait 1");
        Assert.Contains("Label: Access sharing no devices shared with others", screen);
        // The state is read directly here because the Single inside ServerShare would throw on the
        // now empty array.
        Assert.Empty(JsonNode.Parse(File.ReadAllText(StatePath(phone)))!["SharedAccesses"]!.AsArray());
    }

    [Fact]
    public void A_share_of_an_ultra_device_with_a_contact_is_created_and_listed_as_shared_with_others()
    {
        using var phone = Phone.Registered();
        // Ann is a user of device 501 here, which makes it available to share.
        Seed(phone, state => state["GsmDevices"] = new JsonArray(GateUltra(Ann)));
        // The phonebook holds Bob's number in local form with spaces; the label checked after
        // picking him is the Bob constant, the international form.
        File.WriteAllText(Path.Combine(phone.Dir, "contacts.json"),
            """[{"GivenName":"Bob","FamilyName":"Jones","Phones":[{"PhoneNumber":"082 999 0000"}],"Emails":[]}]""");
        using var app = phone.Start();

        var screen = app.Send("wait 2");
        screen = app.TapOn(screen, "More");
        screen = app.TapOn(screen, "Snackbar access sharing");
        screen = app.TapOn(screen, "Access sharing with others");
        screen = app.TapOn(screen, "Share");
        screen = app.TapOn(screen, "Gate Ultra");                 // the device
        screen = app.Send("wait 1");
        screen = app.TapOn(screen, "Gate");                       // its action
        screen = app.TapOn(screen, "Done");
        Assert.Contains("=== Share ===", screen);
        screen = app.TapOn(screen, "Manage users");
        screen = app.TapOn(screen, "Select from phonebook");
        screen = app.TapOn(screen, "Allow");
        screen = app.TapOn(screen, "Bob Jones");
        screen = app.TapOn(screen, "Done");
        Assert.Contains("Label: " + Bob, screen);
        screen = app.TapOn(screen, "Done");
        screen = app.TapOn(screen, "Save");
        screen = app.Send("wait 2");

        // After saving, the page shows the welcome-message option and the trigger-count type
        // label.
        Assert.Contains("Label: Access sharing send welcome message", screen);
        Assert.Contains("Label: Access share type trigger count", screen);
        var share = ServerShare(phone);
        Assert.Equal(Bob, (string)share["Users"]![0]!["User"]!["Number"]);
        Assert.Equal(Ann, (string)share["Owner"]!["User"]!["Number"]);
        // 501 is the DeviceId of the device that GateUltra seeds, so the share points at the
        // device picked in the flow.
        Assert.Equal(501, (int)share["UltraDeviceId"]!);
        Assert.Equal(2, (int)share["MaximumTriggerCount"]!);                              // a share for two activations
        Assert.Equal(0, (int)share["Users"]![0]!["CurrentTriggerCount"]!);                 // of which Bob has used none
    }

    [Fact]
    public void Ann_activates_bobs_ultra_twice_through_his_two_action_share_and_the_third_is_refused_and_it_stays_after_a_restart()
    {
        using var phone = Phone.Registered();
        var share = Share(owner: Bob, user: Ann);
        (share["Type"], share["MaximumTriggerCount"]) = (1, 2);                           // two activations
        // A G-ULTRA (product code 28) with its Gate IO.
        var uuid = Guid.Parse("5e1c2d3a-0000-4000-8000-000000000501");
        // The action's OperatorGuid equals the device's Uuid, which ties the Gate action to the
        // Gate Ultra device in the payload; both carry DeviceId 501, like the seeded device.
        share["SerializedSharedAccessPayload"] = Payload(
            new() { Uuid = uuid, Name = "Gate Ultra", ProductCode = (InfraVersionProductCodeEnum)28, DeviceId = 501, DeviceType = (GsmDeviceTypeEnum)1, ImageUri = "device_gultra.png" },
            new() { Name = "Gate", TriggerId = 1, OperatorGuid = uuid, OperatorName = "Gate Ultra", FavoriteIndex = -1, ProductType = (ProductsEnum)10, IoNumber = 1, Type = (GsmActionTypeEnum)1, DeviceId = 501 });
        // The seeded device lists only Bob as its user, so Ann reaches it through the share alone.
        Seed(phone, state => (state["GsmDevices"], state["SharedAccesses"]) = (new JsonArray(GateUltra(Bob)), new JsonArray(share)));
        using (var app = phone.Start())
        {
            // The first session only accepts the share, with Ok on the start prompt and then
            // Accept in the hub; the session is disposed before the next start.
            app.TapOn(app.TapOn(app.Send("wait 3"), "Ok"), "Accept");
            app.Send("wait 1");
        }
        // At the next start the configuration refresh lists only Ann's own devices; the shared one stays.
        using (var app = phone.Start())
        {
            var screen = app.TapOn(app.Send("wait 2"), "Gate Ultra");
            // Three taps against a limit of two: the first two must show Done under the Gate label
            // and the third must show Close.
            foreach (var result in new[] { "Done", "Done", "Close" })
            {
                screen = app.TapOn(screen, "Gate");
                // The regex takes the element right after the Gate label, whatever its number, so
                // the label below the action must read the expected result.
                Assert.Matches(@"Label: Gate\n\s*\[\d+\] Label: " + result, screen);
                screen = app.Send("wait 2");
            }
        }
        // Her copy of the share takes up both uses at the next start.
        using (var app = phone.Start())
            Assert.Matches(@"Label: 0\n\s*\[\d+\] Label: Remaining actions", app.TapOn(app.Send("wait 2"), "Gate Ultra"));
    }

    [Fact]
    public void The_owner_edits_a_share_to_a_weekly_time_window()
    {
        using var phone = Phone.Registered();
        // GateAction gives the share an action; without one Save is refused, as the following test
        // shows.
        Seed(phone, state => state["SharedAccesses"] = new JsonArray(Share(owner: Ann, user: Bob, GateAction)));
        using var app = phone.Start();

        var screen = OpenSharedWithOthers(app);
        screen = app.TapOn(screen, "Edit");
        screen = app.Send("wait 1");
        screen = app.TapOn(screen, "Configure access");
        screen = app.Send("wait 1");
        screen = app.TapOn(screen, "Access share type permanent restricted");
        screen = app.TapOn(screen, "Access share type repeating");
        screen = app.Send("wait 1");
        screen = app.TapOn(screen, "Configure access");
        screen = app.Send("wait 1");
        screen = app.TapOn(screen, "Monday");                    // start day
        screen = app.TapOn(screen, "Monday");                    // end day
        screen = app.TapOn(screen, "Done");
        screen = app.Send("wait 1");
        // Only the days are chosen, so 08:00 and 17:00 are times the page fills in itself.
        Assert.Contains("Label: Mon 08:00 - Mon 17:00", screen);
        screen = app.TapOn(screen, "Done");
        screen = app.TapOn(screen, "Save");
        app.Send("wait 2");

        var share = ServerShare(phone);
        Assert.Equal(2, (int)share["Type"]!);                                              // repeating
        // Exactly one time-window collection holding exactly one window: Monday to Monday is
        // stored as a single window.
        Assert.Single(share["TimeWindowCollections"]!.AsArray().Single()!["TimeWindows"]!.AsArray());
    }

    [Fact]
    public void A_share_without_an_action_or_without_a_user_is_not_saved()
    {
        using var phone = Phone.Registered();
        // Share is called without an action, so its payload has an empty Activations list.
        Seed(phone, state => state["SharedAccesses"] = new JsonArray(Share(owner: Ann, user: Bob)));
        using var app = phone.Start();

        var screen = OpenSharedWithOthers(app);
        screen = app.TapOn(screen, "Edit");
        screen = app.TapOn(app.Send("wait 1"), "Save");
        // Save with a user but no action is refused with the action toast.
        Assert.Contains("toast: No actions selected", screen);
        screen = app.TapOn(screen, "Manage users");
        screen = app.TapOn(app.Send("wait 1"), "Delete");
        screen = app.TapOn(screen, "Ok");
        screen = app.TapOn(app.Send("wait 1"), "Done");
        screen = app.TapOn(app.Send("wait 1"), "Save");
        // With both the user and the action missing, the expected toast names the missing users.
        Assert.Contains("toast: No users", screen);
        // The server still holds the one seeded user, so neither refused save reached it.
        Assert.Single(ServerShare(phone)["Users"]!.AsArray());
    }

    [Fact]
    public void The_access_logs_of_a_share_show_who_used_which_action()
    {
        using var phone = Phone.Registered();
        // Each log points at the seeded share through AccessGuid and is stamped the given number
        // of hours before now, so the period filters see fixed ages of 1 h and 72 h.
        JsonObject Log(int hoursAgo, string action) => new()
        {
            ["Guid"] = Guid.NewGuid().ToString(), ["AccessGuid"] = ShareGuid, ["Username"] = "Bob Jones", ["DeviceName"] = "Gate Ultra",
            ["DeviceType"] = 1, ["RequestingNumber"] = Bob, ["TimeStampUtc"] = DateTime.UtcNow.AddHours(-hoursAgo).ToString("o"),
            ["AccessType"] = 4, ["TriggerId"] = 1, ["TriggerName"] = action, ["AccessLogResult"] = 2
        };
        Seed(phone, state =>
        {
            state["SharedAccesses"] = new JsonArray(Share(owner: Ann, user: Bob));
            state["AccessLogs"] = new JsonArray(Log(1, "Gate"), Log(72, "Old gate"));
        });
        using var app = phone.Start();

        var screen = OpenSharedWithOthers(app);
        screen = app.TapOn(screen, "Logs");
        screen = app.WaitFor(app.Send("wait 2"), "Gate Ultra (Access logs period past day)");
        Assert.Contains("=== Access logs ===", screen);
        Assert.Contains("Label: Action sent", screen);
        Assert.Contains("Label: Bob Jones", screen);
        // The trailing newline matches the label Gate exactly and not the Gate Ultra title, whose
        // text continues with a space.
        Assert.Contains("Label: Gate\n", screen);
        // 72 hours lies outside the past day, so the old log is not listed.
        Assert.DoesNotContain("Label: Old gate", screen);

        // Another period reloads the logs of that period and the title names it.
        screen = app.TapOn(app.TapOn(screen, "Date_range"), "Access logs period past seven days");
        screen = app.WaitFor(screen, "Gate Ultra (Access logs period past seven days)");
        Assert.Contains("Label: Gate Ultra (Access logs period past seven days)", screen);
        Assert.Contains("Label: Gate\n", screen);
        // 72 hours, three days, falls within seven days, so both logs now show.
        Assert.Contains("Label: Old gate", screen);
    }

    [Fact]
    public void A_share_of_a_device_already_on_the_phone_cannot_be_accepted()
    {
        using var phone = Phone.Registered();
        Seed(phone, state =>
        {
            // Ann already has device 501 as her own, the same device Bob's share covers.
            state["GsmDevices"] = new JsonArray(GateUltra(Ann));
            state["SharedAccesses"] = new JsonArray(Share(owner: Bob, user: Ann));
        });
        using var app = phone.Start();

        var screen = app.Send("wait 3");
        screen = app.TapOn(screen, "Ok");
        screen = app.Send("wait 2");
        screen = app.TapOn(screen, "Accept");
        screen = app.Send("wait 1");
        Assert.Contains("Label: Already added", screen);
        // The refused accept leaves Ann's entry unaccepted on the server.
        Assert.False((bool)ServerShare(phone)["Users"]![0]!["Accepted"]!);
    }

    [Fact]
    public void Ann_opens_bobs_dx_once_through_his_one_action_share_as_bob_and_the_second_tap_is_refused()
    {
        using var phone = Phone.Registered();
        // DxShare adapts Share to the Dx; the tuple below limits the share to a single activation.
        var share = DxShare(owner: Bob, user: Ann);
        (share["Type"], share["MaximumTriggerCount"]) = (1, 1);                           // a trigger count of one
        Seed(phone, state => state["SharedAccesses"] = new JsonArray(share));
        // The Dx knows Bob, not Ann: the action reaches it only under the owner's number.
        File.WriteAllText(Path.Combine(phone.Dir, "peripherals.json"),
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "peripherals.json")).Replace(Ann, Bob));
        using (var app = phone.Start())
        {
            var screen = app.Send("wait 3");
            screen = app.TapOn(screen, "Ok");
            screen = app.Send("wait 2");
            app.TapOn(screen, "Accept");
            app.Send("wait 1");
        }
        // The app scans for its smart devices from its next start.
        using (var app = phone.Start())
        {
            var screen = app.Send("wait 2");
            screen = app.TapOn(screen, "Dx");
            screen = app.TapOn(app.Send("wait 1"), "Open close");
            // Up to 15 one-second waits for the action to finish; the loop ends as soon as the
            // Open label appears.
            for (var i = 0; i < 15 && !screen.Contains("Label: Open\n"); i++)
                screen = app.Send("wait 1");
            Assert.Contains("Label: Open\n", screen);

            screen = app.TapOn(screen, "Open close");
            // The second tap, past the count of one, must end in the expired label within the same
            // 15-wait bound.
            for (var i = 0; i < 15 && !screen.Contains("Label: Access sharing expired"); i++)
                screen = app.Send("wait 1");
            Assert.Contains("Label: Access sharing expired", screen);
        }
        // The phone reported its activation, under Ann's number, as a success.
        var log = JsonNode.Parse(File.ReadAllText(StatePath(phone)))!["AccessLogs"]!.AsArray()[0]!;
        // The number and the result are compared as one tuple, so a mismatch shows both values.
        Assert.Equal((Ann, 2), ((string)log["RequestingNumber"]!, (int)log["AccessLogResult"]!));
    }

    /// <summary>From the start to the expanded first share on the hub's "shared with others" tab.</summary>
    static string OpenSharedWithOthers(Phone.Session app)
    {
        // Waits two seconds for the home, opens More, the access sharing hub and its with-others
        // tab, then expands the share by its user's name. It therefore suits only shares whose
        // user is Bob.
        var screen = app.Send("wait 2");
        screen = app.TapOn(screen, "More");
        screen = app.TapOn(screen, "Snackbar access sharing");
        screen = app.TapOn(screen, "Access sharing with others");
        return app.TapOn(screen, "Bob Jones");
    }

    /// <summary>
    /// The server's state file inside the phone's directory; Seed rewrites it and ServerShare reads
    /// it.
    /// </summary>
    static string StatePath(Phone phone) => Path.Combine(phone.Dir, "server", "state.json");

    /// <summary>
    /// Reads the whole state, lets the caller change it in memory, and writes it back as one JSON
    /// string that replaces the file.
    /// </summary>
    static void Seed(Phone phone, Action<JsonObject> change)
    {
        var state = JsonNode.Parse(File.ReadAllText(StatePath(phone)))!.AsObject();
        change(state);
        File.WriteAllText(StatePath(phone), state.ToJsonString());
    }

    /// <summary>
    /// Single throws unless the state holds exactly one share, so every caller also checks that no
    /// share was added or lost.
    /// </summary>
    static JsonObject ServerShare(Phone phone) =>
        JsonNode.Parse(File.ReadAllText(StatePath(phone)))!["SharedAccesses"]!.AsArray().Single()!.AsObject();

    /// <summary>
    /// Device 501, the id that the shares and GateAction use, with one IO named Gate and the given
    /// number as its only user.
    /// </summary>
    static JsonObject GateUltra(string user) => new()
    {
        ["DeviceId"] = 501, ["Name"] = "Gate Ultra", ["DeviceType"] = 1, ["Imei"] = "356000000000501", ["RefreshPermission"] = 1,
        ["Online"] = true, ["SimNumber"] = "+27820000501", ["Signal"] = 20, ["Voltage"] = "12.1", ["Antenna"] = 1, ["Firmware"] = "1.0",
        ["Users"] = new JsonArray(new JsonObject { ["Number"] = user, ["Muted"] = false }),
        ["Ios"] = new JsonArray(new JsonObject
        {
            ["IoNumber"] = 1, ["Name"] = "Gate", ["Type"] = 1, ["OnStateName"] = "Open", ["OffStateName"] = "Closed", ["State"] = 0
        })
    };

    /// <summary>A permanent share of the Gate Ultra (with the action given, if any) from owner to user, not yet accepted.</summary>
    static readonly ActivationModelDbV2 GateAction = new()
    {
        Id = 8, Name = "Gate", TriggerId = 1, OperatorName = "Gate Ultra", FavoriteIndex = -1, ProductType = (ProductsEnum)10, IoNumber = 1,
        IoName = "Gate", OnStateName = "Open", OffStateName = "Closed", Type = (GsmActionTypeEnum)1, DeviceId = 501
    };

    /// <summary>A share's payload as the owner's app writes it (AddEditSharedAccessPageViewModel).</summary>
    static string Payload(OperatorModelDbV2 device, ActivationModelDbV2 action) =>
        JsonConvert.SerializeObject(new SharedAccessPayloadV1 { Operator = device, Activations = action == null ? [] : [action] });

    /// <summary>
    /// One share of device 501 from owner to a single user who has neither accepted nor been
    /// removed, with no time windows. The owner is UserId 1 and the user UserId 2. The payload gets
    /// the action only when one is passed; otherwise its Activations list is empty.
    /// </summary>
    static JsonObject Share(string owner, string user, ActivationModelDbV2 action = null) => new()
    {
        ["Version"] = 1, ["CreatedDateUtc"] = "2026-12-01T00:00:00Z", ["LastModifiedDateUtc"] = "2026-12-01T00:00:00Z",
        ["AccessRevoked"] = false, ["ShareDeviceType"] = 1, ["Guid"] = ShareGuid, ["Type"] = 4, ["DeviceName"] = "Gate Ultra",
        ["UltraDeviceId"] = 501, ["TimeWindowCollections"] = new JsonArray(),
        ["SerializedSharedAccessPayload"] = Payload(new() { DeviceId = 501, Name = "Gate Ultra", DeviceType = (GsmDeviceTypeEnum)1 }, action),
        ["Users"] = new JsonArray(new JsonObject
        {
            ["Removed"] = false, ["Name"] = Name(user), ["Accepted"] = false, ["CurrentTriggerCount"] = 0, ["SharedAccessId"] = 1, ["UserId"] = 2,
            ["User"] = ShareUser(user)
        }),
        ["Owner"] = new JsonObject { ["Name"] = Name(owner), ["NotificationsEnabled"] = true, ["UserId"] = 1, ["User"] = ShareUser(owner) }
    };

    /// <summary>The share of the simulated Dx (stubs/Shiny.BluetoothLE/peripherals.json) with its open-close action.</summary>
    static JsonObject DxShare(string owner, string user)
    {
        // Turns the share into one for the Dx: ShareDeviceType becomes 2, UltraDeviceId is
        // cleared, and the serial "52011-1" joins SerialNumber1 and SerialNumber2 of the payload's
        // device with a dash.
        var share = Share(owner, user);
        (share["ShareDeviceType"], share["DeviceName"], share["SmartSerialNumber"], share["UltraDeviceId"]) = (2, "Dx", "52011-1", null);
        var uuid = Guid.Parse("3f2b6c1e-8d4a-4e57-9a21-6b0c5d7e9f13");
        // The open-close action has TriggerId 34 and points at the device through OperatorGuid,
        // the same uuid the device carries.
        share["SerializedSharedAccessPayload"] = Payload(
            new() { Uuid = uuid, Name = "Dx", ConfigurationVersion = 3, ProductCode = (InfraVersionProductCodeEnum)11, DxType = (SysDxConfigType)1, SerialNumber1 = 52011, SerialNumber2 = 1, ImageUri = "device_dx.png" },
            new() { Name = "OpenCloseDescription", TriggerId = 34, OperatorGuid = uuid, IconUri = "blue_trg.png", OperatorName = "Dx", FavoriteIndex = -1, ProductType = (ProductsEnum)1 });
        return share;
    }

    /// <summary>
    /// Any number other than Ann's gets Bob's name, so the display names follow the numbers passed
    /// in.
    /// </summary>
    static string Name(string number) => number == Ann ? "Ann Smith" : "Bob Jones";

    /// <summary>
    /// CountryCode 27 matches the +27 prefix of both numbers.
    /// </summary>
    static JsonObject ShareUser(string number) => new()
    {
        ["CreatedDateUtc"] = "2026-12-01T00:00:00Z", ["Number"] = number, ["CountryCode"] = "27",
        ["LastModifiedDateUtc"] = "2026-12-01T00:00:00Z", ["OneSignalPlayerId"] = "x", ["PreferredLanguage"] = 0
    };
}
