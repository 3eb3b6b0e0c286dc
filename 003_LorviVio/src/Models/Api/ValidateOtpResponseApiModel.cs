/*
 * Response body whose only content is the token string.
 */
namespace LorviVio.Models.Api;

public class ValidateOtpResponseApiModel
{
    public string Token { get; set; }
}
