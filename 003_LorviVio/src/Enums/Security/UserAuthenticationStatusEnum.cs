/*
 * Internal status whose default, 0, is AuthenticationNotPerformed, followed by success 1 and
 * failure 2.
 */
namespace LorviVio.Enums.Security;

enum UserAuthenticationStatusEnum
{
    AuthenticationNotPerformed,
    AuthenticationSuccess,
    AuthenticationFailed
}
