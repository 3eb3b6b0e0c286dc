/*
 * Favorites 0, Home 1, Inbox 2, the same values as the first three HomeTabEnum members.
 */
using System.ComponentModel;

namespace LorviVio.Enums;

public enum DefaultHomeViewEnum
{
    [Description("Favorites")]
    Favorites,
    
    [Description("Home")]
    Home,
    
    [Description("Inbox")]
    Inbox
}
