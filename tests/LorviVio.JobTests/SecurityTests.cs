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
}
