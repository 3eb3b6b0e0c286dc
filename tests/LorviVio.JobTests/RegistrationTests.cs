/*
 * Walks a fresh phone through registration: the data declaration, the name, email and number form,
 * the one-time code sent by SMS, and the terms, after which the home shell opens. Tap and type
 * commands address numbered screen nodes, so AcceptDataDeclaration runs first to bring the form
 * fields to the numbers these commands use.
 */
namespace LorviVio.JobTests;

public class RegistrationTests
{
    // The notification permission prompt and the activity's permission prompt come first on a fresh phone; "tap 1" allows each.
    static readonly string[] AcceptDataDeclaration = ["tap 1", "tap 1", "tap 10", "tap 12"];

    [Fact]
    public void Continue_stays_off_until_the_data_declaration_is_accepted()
    {
        using var phone = new Phone();
        // Without the accepting tap, the continue tap leaves the phone on the declaration.
        var screen = phone.Run("tap 1", "tap 1", "tap 12");
        Assert.Contains("=== Data declaration ===", screen);
    }

    [Fact]
    public void An_invalid_first_number_is_refused()
    {
        using var phone = new Phone();
        // The number is refused: it stays in the entry and no SMS is sent.
        var screen = phone.Run([.. AcceptDataDeclaration, "type 5 Ann Smith", "type 7 ann@mail.test", "tap 13", "type 9 82 555 0199", "tap 15"]);
        Assert.Contains("FixedFontSizeEntry: 82 555 0199", screen);
        Assert.DoesNotContain("SMS to", screen);
    }

    [Fact]
    public void An_email_without_its_at_sign_keeps_the_user_on_the_registration()
    {
        using var phone = new Phone();
        var screen = phone.Run([.. AcceptDataDeclaration, "type 5 Ann Smith", "type 7 annmail", "tap 13"]);
        Assert.Contains("Label: Registration", screen);
    }

    [Fact]
    public void The_one_time_code_sent_to_the_number_finishes_registration_and_the_terms_open_the_home()
    {
        using var phone = new Phone();
        using (var app = phone.Start())
        {
            foreach (var input in AcceptDataDeclaration.Concat(["type 5 Ann Smith", "type 7 ann@mail.test", "tap 13", "type 9 821234567"]))
                app.Send(input);
            var sent = app.Send("tap 15");
            Assert.Contains("=== Otp verification ===", sent);
            // The code is read from the sent SMS text as the four digits at its end.
            var code = System.Text.RegularExpressions.Regex.Match(sent, @"SMS to \+27821234567: WhatsApp: .* (\d{4})").Groups[1].Value;

            // The wrong code is 1111, or 2222 when the real code is 1111, so it always differs
            // from the real one.
            app.Send($"type 9 {(code == "1111" ? "2222" : "1111")}");
            Assert.Contains("=== Otp verification ===", app.Send("tap 10"));
            app.Send($"type 9 {code}");
            Assert.Contains("=== Terms and conditions ===", app.Send("tap 10"));
            app.Send("tap 3");
            Assert.Contains("=== Home ===", app.Send("tap 5"));
        }
        // Registered and configured, the next start opens the home shell.
        Assert.Contains("=== Home ===", phone.Run("wait 0"));
    }
}
