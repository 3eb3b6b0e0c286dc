/*
 * Checks the registered phone's home shell. This covers the more menu's geo and sharing entries,
 * the devices tab's list of demo devices with its type filter, search, sort and device page, and
 * the support tab's chat links and mail form. Tests start from Phone.Registered, add devices
 * through AddDemoDevice, and read each screen as text, matching labels and image file names. The
 * mail test also reads the message that the form leaves in the server's outbox folder.
 */
using System.Text.RegularExpressions;

namespace LorviVio.JobTests;

public class HomeTests
{
    [Fact]
    public void A_registered_phone_opens_the_home_shell_whose_more_menu_offers_geo_actions_and_access_sharing()
    {
        using var phone = Phone.Registered();
        var screen = phone.Run("tap 28");
        Assert.Contains("=== Home ===", screen);
        Assert.Contains("Label: Snackbar geo fencing", screen);
        Assert.Contains("Label: Snackbar access sharing", screen);
    }

    /// <summary>Adds a demo device of the add-device page's demo popup, from the devices tab.</summary>
    static string AddDemoDevice(Phone.Session app, string screen, string kind)
    {
        // The screen from this tap is dropped; the wait that follows returns the page once the
        // scan has filled it.
        app.TapOn(screen, "Add smart device");
        // The scan's peripherals join the list above the demo button and renumber it: tap once they are in.
        screen = app.WaitFor(app.Send("wait 2"), "Garage device");
        screen = app.TapOn(screen, "Demo device");
        screen = app.TapOn(screen, kind, last: false);
        // The two-second wait lets the chosen device be added before the devices tab is returned
        // to the caller.
        return app.Send("wait 2");
    }

    /// <summary>
    /// Counts literal occurrences of text in screen. Regex.Escape keeps characters such as dots or
    /// brackets from acting as pattern syntax.
    /// </summary>
    static int Count(string screen, string text) => Regex.Matches(screen, Regex.Escape(text)).Count;

    [Fact]
    public void The_devices_tab_lists_added_devices_filters_them_by_type_searches_them_and_opens_one()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = app.Send("wait 2");
        Assert.Contains("Label: No devices yet", screen);
        screen = AddDemoDevice(app, screen, "Dx");
        screen = AddDemoDevice(app, screen, "SDO4 SMART");
        screen = AddDemoDevice(app, screen, "G-ULTRA");
        Assert.Contains("Label: My devices", screen);
        Assert.Contains("Image: File: device_dx.png", screen);
        Assert.Contains("Image: File: device_sdo4.png", screen);
        // The G-ULTRA demo is listed as Demo device with the type Gsm device, which is the entry
        // the filter below is chosen by.
        Assert.Matches(@"Image: File: device_gultra.png\s+\[\d+\] Label: Demo device\s+\[\d+\] Label: Gsm device\n", screen);

        screen = app.TapOn(screen, "FilterList");
        Assert.Contains("Label: Filter by device type", screen);
        screen = app.TapOn(screen, "Gsm device");
        Assert.DoesNotContain("device_sdo4.png", screen);
        Assert.DoesNotContain("device_dx.png", screen);
        Assert.Contains("Image: File: device_gultra.png", screen);

        screen = app.TapOn(screen, "SearchInsights");
        // The search bar's node number is taken from its [n] prefix instead of being fixed, and
        // type sends the text to that node.
        var search = Regex.Match(screen, @"\[(\d+)\] ThemedSearchBar").Groups[1].Value;
        screen = app.Send($"type {search} garage");
        // The search brings back the SDO4 device, which the Gsm filter had just hidden, so the
        // search does not keep that filter.
        Assert.Contains("Image: File: device_sdo4.png", screen);
        Assert.DoesNotContain("device_dx.png", screen);

        screen = app.TapOn(screen, "Garage device");
        Assert.Contains("=== Demo device ===", screen);
        Assert.Contains("Image: File: device_sdo4.png", screen);
    }

    [Fact]
    public void Sorting_the_devices_orders_them_by_type_and_a_second_tap_reverses_the_order()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = AddDemoDevice(app, app.Send("wait 2"), "Dx");
        screen = AddDemoDevice(app, screen, "SDO4 SMART");
        screen = app.TapOn(screen, "RowingLtr");
        // IndexOf compares where each image first appears in the screen text. The screen is passed
        // as the message so that it shows on failure.
        Assert.True(screen.IndexOf("device_sdo4.png") < screen.IndexOf("device_dx.png"), screen);
        screen = app.TapOn(screen, "RowingLtr");
        Assert.True(screen.IndexOf("device_dx.png") < screen.IndexOf("device_sdo4.png"), screen);
    }

    [Fact]
    public void The_support_tab_opens_whatsapp_with_the_users_details_and_live_chat_in_the_browser()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        var screen = app.TapOn(app.Send("wait 2"), "Support");
        screen = app.TapOn(screen, "Whats app");
        Assert.Contains("Label: Privacy notice", screen);
        screen = app.TapOn(screen, "Start chat");
        Assert.Contains("── phone: opens: https://wa.me/27000000001?text=Name: Ann Smith,", screen);
        screen = app.TapOn(screen, "Live chat");
        Assert.Contains("── phone: browser: https://livechat.example/Pages/LiveChat?name=&mobile=%2b27821234567", screen);
    }

    [Fact]
    public void An_australasian_user_mails_support_through_the_form_which_refuses_an_empty_description()
    {
        using var phone = Phone.Registered();
        var preferences = Path.Combine(phone.Dir, "preferences.json");
        // Adding IsAustralasianUser next to AppIsConfigured in the stored preferences switches the
        // support tab to the mail form. Replace only adds the flag if that exact text is present.
        File.WriteAllText(preferences, File.ReadAllText(preferences).Replace("\"AppIsConfigured\":\"True\"", "\"AppIsConfigured\":\"True\",\"IsAustralasianUser\":\"True\""));
        using var app = phone.Start();
        var screen = app.TapOn(app.Send("wait 2"), "Support");
        Assert.Contains("Label: Support need help with something", screen);
        // Submitting while the description is empty brings up the feedback-empty notice, which is
        // dismissed with Ok.
        screen = app.TapOn(screen, "Submit");
        Assert.Contains("Label: Support feedback empty", screen);
        screen = app.TapOn(screen, "Ok");
        var editor = Regex.Match(screen, @"\[(\d+)\] FixedFontSizeEditor").Groups[1].Value;
        app.Send($"type {editor} The gate motor hums");
        // The screen is read again after the typing so that Submit is tapped on the page holding
        // the text.
        screen = app.TapOn(app.Send("wait 0.1"), "Submit");
        Assert.Contains("Label: Success", screen);
        // Single requires exactly one file in the outbox, so the refused first submit must not
        // have left a mail there.
        var mail = File.ReadAllText(Directory.GetFiles(Path.Combine(phone.Dir, "server", "outbox")).Single());
        Assert.Contains("Issue Details: The gate motor hums", mail);
        Assert.Contains("Reported by: Ann Smith", mail);
    }
}
