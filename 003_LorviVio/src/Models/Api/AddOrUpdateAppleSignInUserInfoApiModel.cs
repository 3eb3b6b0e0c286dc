/*
 * Request body holding the email, name, real-user status and id of one user, all as plain strings.
 */
namespace LorviVio.Models.Api;

public class AddOrUpdateAppleSignInUserInfoApiModel
{
    public string Email { get; set; }
    public string Name { get; set; }
    public string RealUserStatus { get; set; }
    public string UserId { get; set; }
}
