/*
 * Kinds of action entry, numbered NotApplicable 0 to DoorStatus 5; the default is NotApplicable.
 */
namespace LorviVio.Enums;

public enum GsmActionTypeEnum
{
    NotApplicable,
    Action,
    Status,
    LatchingAction,
    GateStatus,
    DoorStatus
}
