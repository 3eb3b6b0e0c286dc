/*
 * Result of a PIN request; None 0 is the default, then Successful, Failed, Cancelled.
 */
namespace LorviVio.Enums;

public enum RequestSecurityPinTaskResult
{
    None,
    Successful,
    Failed,
    Cancelled
}
