/*
 * Request body carrying only the user id to look up.
 */
namespace LorviVio.Models.Api;

public class GetAppleSignInUserInfoRequestApiModel
{
    public string UserId { get; set; }
}
