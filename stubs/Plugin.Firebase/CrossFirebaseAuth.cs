// Stands in for Plugin.Firebase.Auth (package Plugin.Firebase): the IFirebaseAuth service the app registers.
// The app calls none of its members.
namespace Plugin.Firebase.Auth;

public interface IFirebaseAuth
{
}

public static class CrossFirebaseAuth
{
    public static IFirebaseAuth Current { get; } = new FirebaseAuth();

    sealed class FirebaseAuth : IFirebaseAuth
    {
    }
}
