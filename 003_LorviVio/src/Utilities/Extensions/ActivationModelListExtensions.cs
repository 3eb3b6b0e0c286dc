/*
 * Sorts activation lists so that status-type actions come before all other actions.
 */
using LorviVio.Enums;
using LorviVio.Models;

namespace LorviVio.Utilities.Extensions;

internal static class ActivationModelListExtensions
{
    public static List<ActivationModel> Reorder(this List<ActivationModel> actionStatusList, bool includeFavouriteReorder = false)
    {
        if (!includeFavouriteReorder)
        {
            // OrderBy is stable, so items within a group keep their original order. For example,
            // [Relay, Status] becomes [Status, Relay].
            return actionStatusList.OrderBy(item => GetGroupOrder(item.Type)).ToList();
        }

        // Inside each group, items are then ordered by FavoriteIndex.
        return actionStatusList
            .OrderBy(item => GetGroupOrder(item.Type))
            .ThenBy(item => item.FavoriteIndex)
            .ToList();
    }

    private static int GetGroupOrder(GsmActionTypeEnum type) =>
        type switch
        {
            GsmActionTypeEnum.Status => 1,
            GsmActionTypeEnum.GateStatus => 1,
            GsmActionTypeEnum.DoorStatus => 1,
            _ => 2
        };
}
