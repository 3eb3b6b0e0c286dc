/*
 * Holds only a user's name and email, both as strings.
 */
namespace LorviVio.Models.GoogleSignin;

public class CustomGoogleUser
{
    public string Name { get; set; }
    public string Email { get; set; }
}
