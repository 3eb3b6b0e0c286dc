namespace LorviVio.JobTests;

public class RegistrationTests
{
    // The notification permission prompt comes first on a fresh phone; "tap 1" allows it.
    static readonly string[] AcceptDataDeclaration = ["tap 1", "tap 10", "tap 12"];

    [Fact]
    public void Accepting_the_data_declaration_opens_the_user_registration()
    {
        using var phone = new Phone();
        var screen = phone.Run(AcceptDataDeclaration);
        Assert.Contains("Label: Registration", screen);
        Assert.Contains("FixedFontSizeEntry: (User email placeholder)", screen);
    }

    [Fact]
    public void Continue_stays_off_until_the_data_declaration_is_accepted()
    {
        using var phone = new Phone();
        var screen = phone.Run("tap 1", "tap 12");
        Assert.Contains("=== Data declaration ===", screen);
    }

    [Fact]
    public void A_name_and_email_lead_on_to_the_phone_number()
    {
        using var phone = new Phone();
        var screen = phone.Run([.. AcceptDataDeclaration, "type 5 Ann Smith", "type 7 ann@mail.test", "tap 13"]);
        Assert.Contains("Label: Number verification", screen);
        Assert.Contains("RadioButton: (•) Whats app", screen);
    }

    [Fact]
    public void An_email_without_its_at_sign_keeps_the_user_on_the_registration()
    {
        using var phone = new Phone();
        var screen = phone.Run([.. AcceptDataDeclaration, "type 5 Ann Smith", "type 7 annmail", "tap 13"]);
        Assert.Contains("Label: Registration", screen);
    }
}
