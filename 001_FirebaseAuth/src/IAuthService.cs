namespace Firebase.Auth
{
    /// <summary>
    /// The auth service the app registers (MauiProgram: IAuthService -> AuthService); nothing is called
    /// on it, so it declares no members.
    /// </summary>
    public interface IAuthService
    {
    }
}
