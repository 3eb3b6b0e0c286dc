/*
 * Widget trigger states, running from initializing through to success, failure or cancellation.
 */
namespace LorviVio.Platforms.Android.Widget;

public enum WidgetTriggerStatusEnum
{
    Initializing,
    Idle,
    WaitingForDoubleTap,
    Pending,
    Success,
    Fail,
    Cancelled
}
