/*
 * Response wrapper holding a message, a status string and the user data.
 */
namespace LorviVio.Models.GoogleSignin;

public class CustomGoogleResponse
{
    public string Message { get; set; }
    public CustomGoogleUser Data { get; set; }
    public string Status { get; set; }
}
