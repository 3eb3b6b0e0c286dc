/*
 * Results start at 1 (OK 1, FAILED 2), so the default 0 matches no member.
 */
namespace LorviVio.Enums.Activations;

public enum ActivationAuthenticationEnum
{
    AUTHENTICATION_OK = 1,
    AUTHENTICATION_FAILED
}
