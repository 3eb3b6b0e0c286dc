/*
 * Outcomes of an action request; Failed is 0, so the default value reads as Failed.
 */
namespace LorviVio.Enums.AccessSharing;

public enum ActionResponseEnum
{
    Failed,
    Success,
    AccessRevoked,
    InvalidImei,
    AccessExpired,
    CommunicationFailed,
    RefreshRequired,
    AccessRevokedByAdministrator
}
