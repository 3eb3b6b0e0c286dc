/*
 * Single async call that sends crash reports and returns no result.
 */
using System.Threading.Tasks;

namespace LorviVio.Interfaces;
public interface ICrashSendService
{
   Task SendCrashes();
}
