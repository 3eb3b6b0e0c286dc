namespace LorviVio.JobTests;

public class SecurityTests
{
    [Fact]
    public void With_the_pin_lock_on_at_start_up_a_wrong_pin_leads_to_the_authentication_page_and_the_right_one_home()
    {
        using var phone = Phone.Registered();
        // Settings, Security, Pin (a new PIN twice), then Authenticate on app start-up (the PIN once).
        var screen = phone.Run("tap 2", "tap 19", "tap 6", "type 6 1234", "type 6 1234", "tap 11", "type 6 1234");
        Assert.Contains("[14] Switch: on", screen);

        var failed = phone.Run("type 6 9999", "wait 1");
        Assert.Contains("=== AppAuthenticationPage ===", failed);
        Assert.Contains("toast: Incorrect pin", failed);

        Assert.Contains("=== Home ===", phone.Run("type 6 9999", "wait 1", "tap 4", "type 6 1234", "wait 1"));
    }

    [Fact]
    public void A_pin_that_secure_storage_fails_to_keep_is_not_kept_in_plain_preferences()
    {
        using var phone = Phone.Registered();
        using var app = phone.Start();
        app.Send("wait 2");
        // From here on every secure-storage write fails (its file is a folder now).
        File.Delete(Path.Combine(phone.Dir, "securestorage.json"));
        Directory.CreateDirectory(Path.Combine(phone.Dir, "securestorage.json"));
        app.Send("tap 2");
        app.Send("tap 19");
        app.Send("tap 6");
        app.Send("type 6 1234");
        app.Send("type 6 1234");
        app.Send("wait 1");
        Assert.DoesNotContain("1234", File.ReadAllText(Path.Combine(phone.Dir, "preferences.json")));
    }
}
