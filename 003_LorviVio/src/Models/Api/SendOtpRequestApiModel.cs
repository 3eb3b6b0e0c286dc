/*
 * Request body for sending a code to a mobile number; Message is optional and may be null.
 */
using LorviVio.Enums;

namespace LorviVio.Models.Api;

internal class SendOtpRequestApiModel
{
    public string MobileNumber { get; set; }
    public OtpPlatformEnum OtpMechanism { get; set; }
    public string? Message { get; set; }
}
