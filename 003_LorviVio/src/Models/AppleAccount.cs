namespace LorviVio.Models;

/// <summary>
/// The user an Apple sign-in returned; only the name and email are held.
/// </summary>
public class AppleAccount
{
    public string Name { get; set; }
    public string Email { get; set; }
}
