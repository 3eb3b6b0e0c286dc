/*
 * Home screen tabs, each with a Description string and an IconUri image name; Favorites is 0.
 */
using System.ComponentModel;
using LorviVio.Attributes;

namespace LorviVio.Enums;

public enum HomeTabEnum
{
    [Description("Favourites"), IconUri("favorites_tab_icon.png")]
    Favorites,
    
    [Description("Home"), IconUri("devices_tab_icon.png")]
    Home,
    
    [Description("Inbox"), IconUri("inbox_tab_icon.png")]
    Inbox,
    
    [Description("Support"), IconUri("support_tab_icon.png")]
    Support,

    /// <summary>
    /// More has the same IconUri as Support, support_tab_icon.png.
    /// </summary>
    [Description("More"), IconUri("support_tab_icon.png")]
    More
}
