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
}
