/*
 * Records a successful action asynchronously and returns no result.
 */
using System.Threading.Tasks;

namespace LorviVio.Interfaces;
public interface IRateOurAppService
{
    Task SuccessfulAction();
}
