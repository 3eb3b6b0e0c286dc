/*
 * Request body pairing a mobile number with the code to validate.
 */
namespace LorviVio.Models.Api;

public class ValidateOtpRequestApiModel
{
    public string MobileNumber { get; set; }
    public string OtpCode { get; set; }
}
