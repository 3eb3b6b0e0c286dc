/*
 * Declares short and long toast messages, and a way to disable in-app toasts.
 */
namespace LorviVio.Services;

public interface ICustomToastService
{
    void Short(string message);
    void Long(string message);
    void DisableInAppToastMessages();
}
