/*
 * Internal request kinds valued 1 to 4; no member is 0, so the default matches none.
 */
namespace LorviVio.Enums.Security;

enum AuthenticationRequestTypeEnum
{
    AppStartup = 1,
    Action = 2,
    Always = 3,
    AppAuthenticationPage = 4
}
