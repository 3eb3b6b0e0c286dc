namespace Firebase.Auth
{
    /// <summary>
    /// The implementation registered for <see cref="IAuthService"/>.
    /// </summary>
    public class AuthService : IAuthService
    {
    }
}
