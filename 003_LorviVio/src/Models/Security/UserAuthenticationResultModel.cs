using LorviVio.Enums.Security;

namespace LorviVio.Models.Security;

/// <summary>
/// The outcome of an authentication, with the PIN entered when a PIN was asked for.
/// </summary>
internal class UserAuthenticationResultModel
{
    public UserAuthenticationStatusEnum AuthenticationStatus { get; set; }
    public string AuthenticationPin { get; set; }
}
