/*
 * States of an action frame, including cancelling and waiting for a double tap.
 */
namespace LorviVio.Enums;

public enum ActionFrameState {
    Idle,
    Pending,
    Success,
    Failed,
    Cancelling,
    WaitingForDoubleTap
}
