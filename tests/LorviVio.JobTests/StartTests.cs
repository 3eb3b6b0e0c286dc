namespace LorviVio.JobTests;

public class StartTests
{
    [Fact]
    public void A_fresh_phone_opens_the_registration_journey_at_the_data_declaration()
    {
        using var phone = new Phone();
        var screen = phone.Run("tap 1");
        Assert.Contains("=== Data declaration ===", screen);
        Assert.Contains("CheckBox: [ ]", screen);
    }
}
