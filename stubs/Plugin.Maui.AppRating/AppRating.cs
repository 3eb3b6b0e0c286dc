// Stands in for Plugin.Maui.AppRating (package Plugin.Maui.AppRating): the service the app registers and injects.
// The app calls none of its members; its review request goes through Plugin.StoreReview.
namespace Plugin.Maui.AppRating;

public interface IAppRating
{
}

public static class AppRating
{
    public static IAppRating Default { get; } = new AppRatingImplementation();

    sealed class AppRatingImplementation : IAppRating
    {
    }
}
