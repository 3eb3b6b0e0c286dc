/*
 * Request body identifying the record to remove by user id alone.
 */
namespace LorviVio.Models.Api;


public class RemoveAppleSignInUserInfoApiModel
{
    public string UserId { get; set; }
}
