/*
 * Declares how user remote templates are added, for real operators or for demo devices.
 */
using LorviVio.Enums;
using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Models;

namespace LorviVio.Interfaces
{
    public interface IUserRemoteService
    {
        Task<CONNECTION_EVENT> AddUserRemoteTemplate(OperatorModel operatorModel);
        Task AddUserRemoteTemplateDemoMode(AddSmartDemoDeviceEnum operatorType);
    }
}
