/*
 * Chooses whether the favorites page adds or removes favorites.
 */
namespace LorviVio.Enums;

public enum AddRemoveFavoritePageModeEnum {
    AddFavorites,
    RemoveFavorites
}
