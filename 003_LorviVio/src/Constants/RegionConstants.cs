/*
 * Pairs each home tab's region name, taken from its field through nameof, with a view name written
 * as a literal. LoadingTabView has no matching region.
 */
namespace LorviVio.Constants
{
    internal static class RegionConstants
    {
        public const string FavoritesTabRegion = nameof(FavoritesTabRegion);
        public const string FavoritesTabView = "FavoritesTab";

        public const string DevicesTabRegion = nameof(DevicesTabRegion);
        public const string DevicesTabView = "DevicesTab";

        public const string InboxTabRegion = nameof(InboxTabRegion);
        public const string InboxTabView = "InboxTab";

        public const string SupportTabRegion = nameof(SupportTabRegion);
        public const string SupportTabView = "SupportTab";

        public const string LoadingTabView = "LoadingTab";
    }
}
