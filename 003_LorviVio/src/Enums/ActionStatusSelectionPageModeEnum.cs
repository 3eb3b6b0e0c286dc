/*
 * Whether the action status selection page passes its selection on or returns it.
 */
namespace LorviVio.Enums;

internal enum ActionStatusSelectionPageModeEnum {
    PassOnSelection,
    ReturnSelection
}
