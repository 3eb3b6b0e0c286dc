/*
 * Holds base server addresses for two regions and a development host, the names of the OTP send
 * and validate controllers, and a callback scheme string.
 */
namespace LorviVio.Constants
{
    internal static class ApiConstants
    {
        public const string ServerEndpointSouthAfrica = "https://za.remote-api.example";
        public const string ServerEndpointAustralia = "https://au.remote-api.example";
        public const string ServerEndpointDevelop = "http://192.168.8.179:81";
        public const string SendOtpController = "SendOtp";
        public const string ValidateOtpController = "ValidateOtp";

        public const string CallbackScheme = "com.velnevel.dranonoremotealpha-scheme";


    }
}
