/*
 * Drives the settings pages of the app on registered test phones and checks what the pages show,
 * what reaches the server's state file and what survives a restart. Send and Loaded turn each
 * input into the screen text once the page no longer shows its busy indicator. Number and
 * SelectedText pull an element's number, or a list item's value, out of that text. ServerState and
 * SetServerState read and rewrite server/state.json, and PublishVersions uses them to publish app
 * versions. Tests that check persistence end one session and start another on the same phone.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using LorviVio.Database.Models.V1;
using SQLite;

namespace LorviVio.JobTests;

/// <summary>App settings, reached from the home shell's Settings button.</summary>
public class AppSettingsTests
{
    /// <summary>Types one input and returns the screen once the page has loaded.</summary>
    static string Send(Phone.Session app, string line) => Loaded(app, app.Send(line));

    /// <summary>The screen once the page has loaded (its PageContainer no longer busy).</summary>
    static string Loaded(Phone.Session app, string screen)
    {
        // Polls in 0.25 s steps at most 40 times, so a page gets about 10 s to load; a popup also
        // ends the wait and is left on the returned screen for the caller to answer.
        for (var i = 0; i < 40 && screen.Contains("ActivityIndicator: busy") && !screen.Contains("── popup ──"); i++)
            screen = app.Send("wait 0.25");
        // After 40 polls the screen is returned even if it is still busy, and the caller's
        // assertions then run against it.
        return screen;
    }

    /// <summary>The number of the first element whose line holds the text.</summary>

    static int Number(string screen, string text)
    {
        // Matches "[n] " and the rest of that same line, with the text taken literally: for a line
        // "[7] Label: In app" and the text "In app" it returns 7. Callers add 1 to reach the
        // switch listed right after a label.
        var match = Regex.Match(screen, @"\[(\d+)\] [^\n]*" + Regex.Escape(text));
        // On a miss, the whole screen goes into the failure message.
        Assert.True(match.Success, $"no `{text}` on the screen:\n{screen}");
        return int.Parse(match.Groups[1].Value);
    }

    /// <summary>The text of the selected-value label under a settings list item (the line after its two title labels).</summary>
    static string SelectedText(string screen, string title)
    {
        // The title label appears on two lines in a row, and the label on the third line holds the
        // value: "Label: Smart settings" twice, then "Label: 30 Seconds", gives "30 Seconds". No
        // match returns an empty string, so an Assert.Equal then shows the value as missing.
        var match = Regex.Match(screen, $@"Label: {Regex.Escape(title)}\n[^\n]*Label: {Regex.Escape(title)}\n[^\n]*Label: ([^\n]*)");
        return match.Success ? match.Groups[1].Value : "";
    }

    static JsonNode ServerState(Phone phone) => JsonNode.Parse(File.ReadAllText(Path.Combine(phone.Dir, "server", "state.json")));

    /// <summary>
    /// Rewrites the whole state file after the change; callers use it before a start so that the
    /// app reads the new state.
    /// </summary>
    static void SetServerState(Phone phone, Action<JsonNode> change)
    {
        var state = ServerState(phone);
        change(state);
        File.WriteAllText(Path.Combine(phone.Dir, "server", "state.json"), state.ToJsonString());
    }

    /// <summary>
    /// The same latest and required versions go to all three platforms, so the result does not
    /// depend on which platform the phone reports.
    /// </summary>
    static void PublishVersions(Phone phone, string latest, string required) => SetServerState(phone, state =>
        state["AppVersions"]["LorviVio Maui"] = new JsonObject
        {
            ["AppName"] = "LorviVio Maui",
            ["LatestAndroidVersion"] = latest,
            ["RequiredAndroidVersion"] = required,
            ["LatestIosVersion"] = latest,
            ["RequiredIosVersion"] = required,
            ["LatestHuaweiVersion"] = latest,
            ["RequiredHuaweiVersion"] = required,
        });

    [Fact]
    public void Settings_list_shows_each_area_with_its_current_value_and_search_keeps_the_matching_items()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        // tap 2 opens Settings from the home shell.
        var screen = Send(app, "tap 2");
        Assert.Contains("=== Settings ===", screen);
        foreach (var title in new[] { "About", "Home page", "Security", "Smart settings", "Double tap", "Appearance", "Language selection", "User information", "Backup management", "Text to speech" })
            Assert.Contains($"Label: {title}", screen);
        // A new registration lists the 30-second default under Smart settings.
        Assert.Equal("30 Seconds", SelectedText(screen, "Smart settings"));
        Assert.Equal("Language translation english", SelectedText(screen, "Language selection"));
        // Developer options stay hidden until they are unlocked, as the last test does.
        Assert.DoesNotContain("Developer options", screen);

        // Typing into element 1, the search, filters the list down to the matching item.
        screen = Send(app, "type 1 backup");
        Assert.Contains("Label: Backup management", screen);
        Assert.DoesNotContain("Label: About", screen);
        Assert.DoesNotContain("Label: Language selection", screen);
    }

    [Fact]
    public void About_shows_the_version_and_opens_the_data_declaration_and_terms_read_only()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "About", last: false));
        Assert.Contains("=== About ===", screen);
        Assert.Contains("Current version 1.0.0", screen);

        screen = Loaded(app, app.TapOn(screen, "View data declaration", last: false));
        Assert.Contains("=== Data declaration ===", screen);
        // No check box and no Continue: here these pages open read-only, unlike the data
        // declaration after deregistering, which has a check box.
        Assert.DoesNotContain("CheckBox", screen);
        Assert.DoesNotContain("Continue", screen);

        screen = Send(app, "back");
        screen = Loaded(app, app.TapOn(screen, "View terms and conditions", last: false));
        Assert.Contains("=== Terms and conditions ===", screen);
        Assert.DoesNotContain("CheckBox", screen);
    }

    [Fact]
    public void App_updates_shows_the_published_versions_and_download_opens_the_store()
    {
        using var phone = Phone.Registered();
        // The phone runs 1.0.0, which meets the required 1.0.0, so the newer 1.2.0 is only offered
        // and Skip stays available.
        PublishVersions(phone, latest: "1.2.0", required: "1.0.0");
        using var app = phone.Start();
        var screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "About", last: false));
        screen = Loaded(app, app.TapOn(screen, "App updates", last: false));
        screen = Send(app, "wait 1");
        Assert.Contains("=== App updates ===", screen);
        Assert.Contains("App update online latest update", screen);
        // The three versions must appear in this order, each value on the line after its caption.
        Assert.Matches(@"Current Version:\n[^\n]*1\.0\.0\n[^\n]*Minimum Required Version\n[^\n]*1\.0\.0\n[^\n]*Latest Version\n[^\n]*1\.2\.0", screen);
        Assert.Contains("Skip update", screen);

        screen = Loaded(app, app.TapOn(screen, "App update download update", last: false));
        // Download only opens the store page; the screen shows the opened link and the launch
        // message.
        Assert.Contains("opens: https://play.google.com/store/apps/details?id=", screen);
        Assert.Contains("App update launched google play update", screen);
    }

    [Fact]
    public void A_required_update_opens_the_update_page_at_start_without_skip_and_stays_required_once_the_server_stops_answering()
    {
        using (var phone = Phone.Registered())
        {
            // The required 1.1.0 is above the running 1.0.0, so the start itself goes to the
            // update page.
            PublishVersions(phone, latest: "1.2.0", required: "1.1.0");
            var screen = phone.Run("wait 2");
            Assert.Contains("=== App updates ===", screen);
            Assert.Contains("App update online required update", screen);
            Assert.DoesNotContain("Skip update", screen);
            // The required version is cached: with no published versions the next start still forces the page.
            SetServerState(phone, state => state["AppVersions"] = new JsonObject());
            screen = phone.Run("wait 2");
            Assert.Contains("=== App updates ===", screen);
            // With nothing published, the page reports offline but keeps the cached required
            // 1.1.0.
            Assert.Contains("App update offline required update", screen);
            Assert.Matches(@"Minimum Required Version\n[^\n]*1\.1\.0", screen);
        }
        // A fresh phone, on whose server this test publishes nothing and which has cached nothing,
        // must show the unknown state without an app error.
        using (var phone = Phone.Registered())
        {
            using var app = phone.Start();
            var screen = Send(app, "tap 2");
            screen = Loaded(app, app.TapOn(screen, "About", last: false));
            screen = Loaded(app, app.TapOn(screen, "App updates", last: false));
            screen = Send(app, "wait 1");
            Assert.Contains("=== App updates ===", screen);
            Assert.Contains("App update offline unknown update", screen);
            Assert.DoesNotContain("app error", screen);
        }
    }

    [Fact]
    public void The_default_home_tab_chosen_shows_in_the_list_and_opens_at_the_next_start()
    {
        using var phone = Phone.Registered();
        using (var app = phone.Start())
        {
            var screen = Send(app, "tap 2");
            screen = Loaded(app, app.TapOn(screen, "Home page", last: false));
            Assert.Contains("=== Home page ===", screen);
            screen = Loaded(app, app.TapOn(screen, "Inbox", last: false));
            // CheckCircle right after the Inbox label marks it as the chosen tab.
            Assert.Matches(@"Label: Inbox\n[^\n]*Label: CheckCircle", screen);
            // Two backs return to the home, so the settings list opened afterwards reads the saved
            // choice.
            Send(app, "back");
            Send(app, "back");
            screen = Send(app, "tap 2");
            Assert.Equal("Inbox", SelectedText(screen, "Home page"));
        }
        // The next start opens on the inbox, recognised by its empty-state label.
        Assert.Contains("Label: No messages", phone.Run("wait 1"));
    }

    [Fact]
    public void Appearance_saves_high_contrast_and_the_comfortable_layout_and_reloads_the_app()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "Appearance", last: false));
        // Tapping the switch labelled off turns high contrast on.
        screen = Loaded(app, app.TapOn(screen, "off", last: false));
        Assert.Contains("Switch: on", screen);
        screen = Loaded(app, app.TapOn(screen, "Action status frame layout comfortable", last: false));
        screen = Send(app, "back");
        // A changed layout goes through the settings-loading page to a new home shell.
        Assert.Contains("=== Home ===", screen);
        screen = Send(app, "tap 2");
        // The list shows the chosen layout as the Appearance value.
        Assert.Equal("Action status frame layout comfortable", SelectedText(screen, "Appearance"));
        screen = Loaded(app, app.TapOn(screen, "Appearance", last: false));
        Assert.Contains("Switch: on", screen);
        Assert.Matches(@"Action status frame layout comfortable\n[^\n]*Label: CheckCircle", screen);
    }

    [Fact]
    public void A_new_language_is_applied_through_the_loading_page_and_kept_at_the_next_start()
    {
        using var phone = Phone.Registered();
        using (var app = phone.Start())
        {
            var screen = Send(app, "tap 2");
            screen = Loaded(app, app.TapOn(screen, "Language selection", last: false));
            screen = app.TapOn(screen, "Language translation french");
            Assert.Matches(@"french\n[^\n]*Label: CheckCircle", screen);
            screen = Send(app, "back");
            // Accueil is the French home title, so the new language was applied through the
            // reload.
            Assert.Contains("=== Accueil ===", screen);
        }
        using var restarted = phone.Start();
        // The whole list is in French after the restart, so the French title and value are looked
        // up.
        Assert.Equal("Français", SelectedText(Send(restarted, "tap 2"), "Choix de la langue"));
    }

    [Fact]
    public void A_V1_database_is_remapped_at_start_into_the_user_and_settings_of_V2()
    {
        using var phone = Phone.Registered();
        // With the V2 database deleted and DataRemapRequired removed from the unnamed preference
        // group, the start must build V2 from the V1 data written below.
        File.Delete(Path.Combine(phone.Dir, "files", "DatabaseV2.db3"));
        var preferences = Path.Combine(phone.Dir, "preferences.json");
        var prefs = JsonNode.Parse(File.ReadAllText(preferences));
        prefs[""].AsObject().Remove("DataRemapRequired");
        // The V1 app's secure storage: AES-GCM under the Android key store's key for its alias, the IV before the cipher text and tag.
        const string alias = "com.velnevel.dranonoremote.xamarinessentials";
        // A fresh random 256-bit key, written to keystore.json in Base64 under the alias.
        var key = RandomNumberGenerator.GetBytes(32);
        File.WriteAllText(Path.Combine(phone.Dir, "keystore.json"), new JsonObject { ["AndroidKeyStore"] = new JsonObject { [alias] = Convert.ToBase64String(key) } }.ToJsonString());
        var plain = Encoding.UTF8.GetBytes("""{"Pin":"1234","PinEnabled":true,"RequestAuthOnAppStartup":true}""");
        // Layout: a 12-byte IV, then cipher text as long as the plain text, then a 16-byte tag, so
        // an n-byte plain text gives n + 28 bytes.
        var sealedValue = new byte[12 + plain.Length + 16];
        // Only the IV part is filled with random bytes; Encrypt writes the rest.
        RandomNumberGenerator.Fill(sealedValue.AsSpan(0, 12));
        // AesGcm with a 16-byte tag; Encrypt takes the IV, the plain text, and the cipher-text and
        // tag spans inside the same array, so the sealed value is complete after this single call.
        using (var aes = new AesGcm(key, 16))
            aes.Encrypt(sealedValue[..12], plain, sealedValue.AsSpan(12, plain.Length), sealedValue.AsSpan(12 + plain.Length));
        // The sealed bytes are stored in Base64 under UserAuthenticationConfig in the alias's
        // preference group.
        prefs[alias] = new JsonObject { ["UserAuthenticationConfig"] = Convert.ToBase64String(sealedValue) };
        File.WriteAllText(preferences, prefs.ToJsonString());
        var v1Path = Path.Combine(phone.Dir, "files", ".local", "share", "BleRemote.db3");
        Directory.CreateDirectory(Path.GetDirectoryName(v1Path));
        // The V1 model classes create the tables, so the schema is the one they declare.
        using (var v1 = new SQLiteConnection(v1Path))
        {
            v1.CreateTable<OperatorModelDb>();
            v1.CreateTable<ActivationModelDb>();
            v1.CreateTable<BackupModelDb>();
            v1.CreateTable<NotificationModelDb>();
            v1.CreateTable<RegisteredUserModelDb>();
            v1.CreateTable<SettingsModelDb>();
            v1.Insert(new RegisteredUserModelDb { Number = "+27821234567", CountryCode = 247, Name = "Vee One", Email = "vee@mail.test", MarketingConsent = true });
            // A 50 s connection timeout, which the remapped list must show as 50 Seconds under
            // Smart settings.
            v1.Insert(new SettingsModelDb { ConnectionTimeoutS = 50, DefaultHomeView = LorviVio.Enums.DefaultHomeViewEnum.Home });
        }

        using var app = phone.Start();
        // The V1 user's PIN lock came over: the home asks for the PIN.
        var screen = app.WaitFor(Send(app, "wait 1"), "Enter pin");
        Assert.Contains("=== Home ===", screen);
        // The V1 database file is gone once the remap is done.
        Assert.False(File.Exists(v1Path));
        // Phone.Number finds the empty PIN entry, shown as "()", and the V1 PIN is typed into it.
        screen = Send(app, $"type {Phone.Number(screen, "()")} 1234");
        Assert.DoesNotContain("Enter pin", screen);
        screen = Send(app, "tap 2");
        Assert.Equal("50 Seconds", SelectedText(screen, "Smart settings"));
        screen = Loaded(app, app.TapOn(screen, "User information", last: false));
        Assert.Contains("FixedFontSizeEntry: Vee One", screen);
        Assert.Contains("Label: ZA", screen);
        Assert.Contains("FixedFontSizeEntry: vee@mail.test", screen);
    }

    [Fact]
    public void Double_tap_requirements_for_app_and_car_are_saved_and_listed()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "Double tap", last: false));
        // All three double-tap switches start off: in app, widget and car.
        Assert.Matches(@"In app\n[^\n]*Switch: off\n[^\n]*Widgets\n[^\n]*Widget\n[^\n]*Switch: off\n[^\n]*DirectionsCar\n[^\n]*Android auto\n[^\n]*Switch: off", screen);
        // Each switch is the element right after its label, hence the + 1; both numbers come from
        // the same screen, taken before either tap.
        Send(app, $"tap {Number(screen, "In app") + 1}");
        Send(app, $"tap {Number(screen, "Android auto") + 1}");
        // The page saves as it disappears; a settings list opened afterwards reads the saved values.
        Send(app, "back");
        Send(app, "back");
        screen = Send(app, "tap 2");
        // The list joins the enabled areas with a comma.
        Assert.Equal("In app, Android auto", SelectedText(screen, "Double tap"));
    }

    [Fact]
    public void The_smart_action_timeout_is_saved_listed_in_seconds_and_is_how_long_an_action_waits_for_the_device()
    {
        using var phone = Phone.Registered();
        // Adds the Dx through the smart-device tests' input script before its reply delay is
        // changed.
        phone.Run(SmartDeviceTests.AddDx);
        // The Dx answers each of an action's two packets 6 s late.
        SmartDeviceTests.PhoneWith(peripherals => peripherals[0]!["firmware"]!["replyDelayMs"] = 6000, phone);
        using var app = phone.Start();
        // Opens the Dx page, taps its Open close row, and sends inputs until the 500 ms vibration
        // shows.
        string OpenClose()
        {
            var device = app.WaitFor(app.TapOn(app.Send("wait 1"), "Dx"), "Open close");
            return app.SendUntil($"tap {SmartDeviceTests.Row(device, "Open close")}", "vibrates 500 ms", 40);
        }
        // Within the 30 s set: the gate opens.
        OpenClose();
        // Each of the two packets answered 6 s late, 12 s in all, stays within 30 s, so the device
        // reports the gate open.
        Assert.Contains("Image: File: dx_status_open.png", app.WaitFor(app.Send("wait 6"), "Open"));
        Send(app, "back");
        var screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "Smart settings", last: false));
        Assert.Contains("Entry: 30", screen);
        // Types 5 into the entry that showed 30.
        screen = Send(app, $"type {Number(screen, "Entry: 30")} 5");
        Assert.Contains("Label: 5", screen);
        // The settings list reads the saved value as soon as the page is left.
        screen = Send(app, "back");
        Assert.Equal("5 Seconds", SelectedText(screen, "Smart settings"));
        Send(app, "back");
        // Beyond the 5 s set: the action times out and its frame shows the failure (a cross) for two seconds after the
        // answer's long vibration.
        screen = OpenClose();
        // With a 5 s timeout even the first 6 s reply is too late, so the label under Open close
        // reads Close.
        Assert.Matches(@"Label: Open close\n\s*\[\d+\] Label: Close\n", screen);
    }

    [Fact]
    public void Text_to_speech_switches_for_widget_and_push_notifications_are_saved_and_a_push_is_read_out_only_while_on()
    {
        using var phone = NotificationsWidgetCarTests.WithFrontGate();
        using var app = phone.Start();
        // The Front gate's own notification settings read its pushes out.
        var screen = app.TapOn(app.TapOn(app.TapOn(app.Send("wait 2"), "Front gate", false), "Settings", false), "Notifications");
        // The switch right after the read-out label turns reading on for this device.
        Send(app, $"tap {Number(screen, "Read incoming notification") + 1}");
        Send(app, "back");
        Send(app, "back");
        Send(app, "back");
        // While reading is on, a push is spoken; Push builds the input line for it.
        Assert.Contains("── phone: speaks: Gate opened", app.Send(NotificationsWidgetCarTests.Push("NOTIFICATION", "Front gate", "Gate opened", "2026-12-13T11:00:00Z")));
        screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "Text to speech", last: false));
        // Start state: the widget switch is off and push notifications are on.
        Assert.Matches(@"Label: Widget\n[^\n]*Switch: off\n[^\n]*Notifications\n[^\n]*Push notifications\n[^\n]*Switch: on", screen);
        // Both numbers come from the screen read before the taps, where the widget switch is the
        // first one off and the push switch the first one on; after the first tap, two switches
        // would be on.
        Send(app, $"tap {Number(screen, "Switch: off")}");
        Send(app, $"tap {Number(screen, "Switch: on")}");
        Send(app, "back");
        screen = Send(app, "wait 1");
        screen = Loaded(app, app.TapOn(screen, "Text to speech", last: false));
        // After leaving and reopening the page the two switches are swapped, so both changes were
        // saved.
        Assert.Matches(@"Label: Widget\n[^\n]*Switch: on\n[^\n]*Notifications\n[^\n]*Push notifications\n[^\n]*Switch: off", screen);
        Send(app, "back");
        screen = app.Send(NotificationsWidgetCarTests.Push("NOTIFICATION", "Front gate", "Gate closed", "2026-12-13T11:05:00Z"));
        Assert.Contains("── phone: push notification: Front gate: Gate closed", screen);
        // With push read-out off, the notification still shows but nothing is spoken, even though
        // the device's own read-out setting is still on.
        Assert.DoesNotContain("speaks:", screen);
    }

    [Fact]
    public void User_information_saves_edits_to_the_server_and_deregistering_returns_to_the_data_declaration()
    {
        using var phone = Phone.Registered();
        using (var app = phone.Start())
        {
            var screen = Send(app, "tap 2");
            screen = Loaded(app, app.TapOn(screen, "User information", last: false));
            // Entries stay disabled until Edit is tapped.
            Assert.Contains("FixedFontSizeEntry: Ann Smith (disabled)", screen);
            screen = Loaded(app, app.TapOn(screen, "Edit", last: false));
            // The numbers come from the screen after Edit, where the entries are enabled.
            Send(app, $"type {Number(screen, "Ann Smith")} Ann Jones");
            Send(app, $"type {Number(screen, "ann@mail.test")} jones@mail.test");
            // This is the switch right after the consent label; afterwards the server holds
            // ConsentTechnicalBulletins as false.
            Send(app, $"tap {Number(screen, "Label: User registration marketing consent") + 1}");
            screen = Loaded(app, app.TapOn(screen, "Save", last: false));
            screen = Send(app, "wait 1");
            Assert.Contains("FixedFontSizeEntry: Ann Jones (disabled)", screen);
            Assert.Contains("FixedFontSizeEntry: jones@mail.test (disabled)", screen);
            // The server keys its users by number.
            var user = ServerState(phone)["RemotesUsers"]["+27821234567"];
            Assert.Equal("Ann Jones", (string)user["Name"]);
            Assert.Equal("jones@mail.test", (string)user["Email"]);
            Assert.False((bool)user["ConsentTechnicalBulletins"]);
            // An edit cancelled after the save goes back to the saved name, not the one first loaded.
            screen = Loaded(app, app.TapOn(screen, "Edit", last: false));
            Send(app, $"type {Number(screen, "Ann Jones")} Ann Brown");
            screen = Loaded(app, app.TapOn(screen, "Cancel", last: false));
            Assert.Contains("FixedFontSizeEntry: Ann Jones (disabled)", screen);

            screen = Loaded(app, app.TapOn(screen, "Deregister", last: false));
            screen = Loaded(app, app.TapOn(screen, "Ok", last: false));
            // Deregistering ends on the data declaration with its check box empty.
            Assert.Contains("=== Data declaration ===", screen);
            Assert.Contains("CheckBox: [ ]", screen);
        }
        // The user is gone from the server, and the next start opens on the data declaration
        // again.
        Assert.Empty(ServerState(phone)["RemotesUsers"].AsObject());
        Assert.Contains("=== Data declaration ===", phone.Run("wait 0"));
    }

    [Fact]
    public void User_information_changes_the_number_through_a_one_time_code_and_refuses_an_invalid_email()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "User information", last: false));
        screen = Loaded(app, app.TapOn(screen, "Edit", last: false));
        var email = Number(screen, "ann@mail.test");
        Send(app, $"type {email} not-an-email");
        // An invalid email keeps the page in edit mode, with Save still showing, and the server
        // keeps the old address.
        screen = Loaded(app, app.TapOn(screen, "Save", last: false));
        Assert.Contains("Label: Save", screen);
        Assert.Equal("ann@mail.test", (string)ServerState(phone)["RemotesUsers"]["+27821234567"]["Email"]);

        screen = Loaded(app, app.TapOn(screen, "User phone number", last: false));
        screen = Loaded(app, app.TapOn(screen, "Yes", last: false));
        Assert.Contains("Label: Number verification", screen);
        // The entry shows the number without its +27 prefix; the new local number is typed into
        // it.
        Send(app, $"type {Number(screen, "821234567")} 831112222");
        // The SMS notice shows once, on the screen right after the tap.
        screen = app.Send($"tap {Number(screen, "Send otp")}");
        // The code is read from the SMS notice, which names the new number in international form.
        var code = Regex.Match(screen, @"SMS to \+27831112222: .*Otp message (\d+)").Groups[1].Value;
        // Entering the code completes the change and returns to the home; the server then has a
        // user under the new number.
        screen = Send(app, $"type {Number(screen, "Entry: ()")} {code}");
        Assert.Contains("=== Home ===", screen);
        Assert.NotNull(ServerState(phone)["RemotesUsers"]["+27831112222"]);
        screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "User information", last: false));
        // The new number shows as its local part.
        Assert.Contains("FixedFontSizeEntry: 831112222 (disabled)", screen);
    }

    [Fact]
    public void A_backup_is_created_and_uploaded_then_found_at_the_start_of_another_phone_downloaded_and_restored()
    {
        using var first = Phone.Registered();
        using (var app = first.Start())
        {
            var screen = Send(app, "tap 2");
            screen = Loaded(app, app.TapOn(screen, "Smart settings", last: false));
            // 45 s is set so that the restore on the second phone can be seen in the Smart
            // settings value.
            Send(app, $"type {Number(screen, "Entry: 30")} 45");
            screen = Send(app, "back");
            screen = Loaded(app, app.TapOn(screen, "Backup management", last: false));
            // No backup exists yet, so nothing is offered for restore.
            Assert.DoesNotContain("Tap to restore", screen);
            screen = Loaded(app, app.TapOn(screen, "Create backup", last: false));
            Assert.Contains("toast: Backup successful", screen);
            screen = Send(app, "wait 1");
            Assert.Contains("Label: CloudDone", screen);
            Assert.Contains("Label: Ann Smith", screen);
        }
        var backup = ServerState(first)["Backups"][0];
        Assert.Equal("+27821234567", (string)backup["UserNumber"]);
        // The backup was uploaded: IsSynced is true and it belongs to the registered number.
        Assert.True((bool)backup["IsSynced"]);

        using var second = Phone.Registered();
        // The second phone gets a copy of the first phone's server state, backup included,
        // overwriting its own.
        File.Copy(Path.Combine(first.Dir, "server", "state.json"), Path.Combine(second.Dir, "server", "state.json"), true);
        using (var app = second.Start())
        {
            var screen = Send(app, "wait 1");
            // At start the app offers to download the backup and then to apply it, which opens
            // backup management.
            Assert.Contains("Label: Backup download", screen);
            screen = Loaded(app, app.TapOn(screen, "Yes", last: false));
            Assert.Contains("Label: Apply downloaded backup", screen);
            screen = Loaded(app, app.TapOn(screen, "Yes", last: false));
            Assert.Contains("=== Backup Management ===", screen);
            screen = Loaded(app, app.TapOn(screen, "Tap to restore", last: false));
            screen = Loaded(app, app.TapOn(screen, "Ok", last: false));
            screen = Send(app, "wait 1");
            Assert.Contains("toast: Backup restored", screen);
            Send(app, "back");
            screen = Send(app, "tap 2");
            // The 45 s from the first phone shows here.
            Assert.Equal("45 Seconds", SelectedText(screen, "Smart settings"));
        }
    }

    [Fact]
    public void Checking_online_without_any_backup_says_none_was_found()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "Backup management", last: false));
        screen = Loaded(app, app.TapOn(screen, "Check online", last: false));
        screen = Send(app, "wait 1");
        // With no backup on the server, the check reports none and offers no restore.
        Assert.Contains("toast: No backup found", screen);
        Assert.DoesNotContain("Tap to restore", screen);
    }

    [Fact]
    public void Restoring_a_backup_in_another_language_applies_it_through_the_loading_page()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = Send(app, "tap 2");
        screen = Loaded(app, app.TapOn(screen, "Backup management", last: false));
        // The backup is taken while the app is still in English.
        Loaded(app, app.TapOn(screen, "Create backup", last: false));
        Send(app, "back");
        screen = Send(app, "wait 1");
        screen = Loaded(app, app.TapOn(screen, "Language selection", last: false));
        Loaded(app, app.TapOn(screen, "Language translation french", last: false));
        screen = Send(app, "back");
        Assert.Contains("=== Accueil ===", screen);

        screen = Send(app, "tap 2");
        Assert.Equal("Français", SelectedText(screen, "Choix de la langue"));
        // Backup management is opened under its French title.
        screen = Loaded(app, app.TapOn(screen, "Gestion des sauvegardes", last: false));
        screen = Loaded(app, app.TapOn(screen, "Tap to restore", last: false));
        Loaded(app, app.TapOn(screen, "OK", last: false));
        screen = Send(app, "wait 1");
        // Restoring the English backup goes through the loading page back to the English home.
        Assert.Contains("=== Home ===", screen);
        screen = Send(app, "tap 2");
        Assert.Equal("Language translation english", SelectedText(screen, "Language selection"));
    }

    [Fact]
    public void Developer_options_unlock_with_the_pin_after_five_title_taps_and_select_the_server()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var settings = Send(app, "tap 2");
        // Element 1 of the Ultra settings page is its title.
        var screen = Loaded(app, app.TapOn(settings, "Ultra settings", last: false));
        // Four taps, then a fifth whose screen is kept; the fifth opens the PIN prompt.
        for (var i = 0; i < 4; i++)
            Send(app, "tap 1");
        screen = Send(app, "tap 1");
        Assert.Contains("Label: Enter pin", screen);
        // This PIN brings no developer-mode toast, and the option stays hidden from the list.
        screen = Send(app, $"type {Number(screen, "Entry: ()")} 1234");
        Assert.DoesNotContain("Developer mode enabled", screen);
        Send(app, "back");
        screen = Send(app, "wait 1");
        Assert.DoesNotContain("Developer options", screen);

        screen = Loaded(app, app.TapOn(screen, "Ultra settings", last: false));
        for (var i = 0; i < 4; i++)
            Send(app, "tap 1");
        // The same five taps followed by the other PIN enable developer mode.
        screen = Send(app, "tap 1");
        screen = Send(app, $"type {Number(screen, "Entry: ()")} 2580");
        Assert.Contains("toast: Developer mode enabled", screen);
        Send(app, "back");
        screen = Send(app, "wait 1");
        screen = Loaded(app, app.TapOn(screen, "Developer options", last: false));
        Assert.Contains("=== Developer options ===", screen);
        // The server region that shows by default.
        Assert.Contains("Label: South Africa", screen);
        screen = Loaded(app, app.TapOn(screen, "Server selection", last: false));
        screen = Loaded(app, app.TapOn(screen, "Australia/New Zealand", last: false));
        screen = Send(app, "wait 1");
        Assert.Contains("=== Developer options ===", screen);
        // The chosen region now shows on the developer options page.
        Assert.Contains("Label: Australia/New Zealand", screen);
    }
}
