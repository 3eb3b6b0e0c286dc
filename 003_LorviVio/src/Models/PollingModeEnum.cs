/*
 * Polling modes; None is first, so it is the default value.
 */
namespace LorviVio.Models;

public enum PollingModeEnum
{
    None,
    Idle,
    Burst,
    NoGateStatus
}
