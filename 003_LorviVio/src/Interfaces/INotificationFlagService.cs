/*
 * Parses notification flags from a remote advertising packet asynchronously.
 */
using LorviVio.Models;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

public interface INotificationFlagService
{
    Task ParseNotificationFlags(RemoteAdvertisingPacket remoteAdvertisingPacket);
}
