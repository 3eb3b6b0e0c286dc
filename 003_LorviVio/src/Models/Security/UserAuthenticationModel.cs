namespace LorviVio.Models.Security;

/// <summary>
/// The user's app lock settings, kept as JSON in secure storage. Null flags were never set.
/// </summary>
public class UserAuthenticationModel
{
    public string Pin { get; set; }
    public bool? PinEnabled { get; set; }
    public bool? FingerprintEnabled { get; set; }
    public bool? RequestAuthOnAppStartup { get; set; }
    public bool? RequestAuthOnActivationSent { get; set; }
    public bool ShowPinPagePopUp { get; set; }
}
