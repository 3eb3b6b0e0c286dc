/*
 * Internal contract that sends one mail to a list of recipients and returns whether it succeeded.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorviVio.Interfaces;

interface IEmailService
{
    Task<bool> SendMailAsync(string fromAddress, List<string> toAddresses, string subject, string body);
}
