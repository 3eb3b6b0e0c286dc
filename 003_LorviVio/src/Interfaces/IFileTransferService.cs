/*
 * Internal contract that fetches an operator's admin list asynchronously.
 */
using LorviVio.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

interface IFileTransferService
{
    Task<List<AdminModel>> GetAdmins(OperatorModel operatorModel);
}
