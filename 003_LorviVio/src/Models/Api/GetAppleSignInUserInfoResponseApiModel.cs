/*
 * Response body with the same four string fields as the add-or-update request model.
 */
namespace LorviVio.Models.Api;

public class GetAppleSignInUserInfoResponseApiModel
{
    public string Email { get; set; }
    public string Name { get; set; }
    public string RealUserStatus { get; set; }
    public string UserId { get; set; }
}
