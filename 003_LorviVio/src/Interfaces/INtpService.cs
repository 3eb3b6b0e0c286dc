/*
 * Initialises the service and returns time as the nested NtpService.NtpResponse type.
 */
using LorviVio.Services;

namespace LorviVio.Interfaces;

public interface INtpService
{
    void Initialise();
    NtpService.NtpResponse GetNtpTime();
}
