/*
 * Apple sign-in credential states; Authorized is the zero value and so the default.
 */
namespace LorviVio.Enums;

public enum AppleSignInCredentialState {
    Authorized,
    Revoked,
    NotFound,
    Unknown
}
