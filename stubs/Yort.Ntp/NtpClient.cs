// Stands in for the Yort.Ntp library: one SNTP query (RFC 4330) over UDP port 123 to the named
// server. A server that cannot be resolved or does not answer within the timeout ends the query with an exception.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;

namespace Yort.Ntp;

public sealed record RequestTimeResult(DateTime NtpTime);

public class NtpClient
{
    static readonly TimeSpan Timeout = TimeSpan.FromSeconds(3);
    static readonly DateTime NtpEpoch = new(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    readonly string _serverAddress;

    public NtpClient(string serverAddress)
    {
        _serverAddress = serverAddress;
    }

    /// <summary>The server's time (UTC), moved on by half the round trip.</summary>
    public async Task<RequestTimeResult> RequestTimeAsync()
    {
        using var timeout = new CancellationTokenSource(Timeout);
        var address = (await Dns.GetHostAddressesAsync(_serverAddress, timeout.Token))[0];
        using var udp = new UdpClient(address.AddressFamily);

        var request = new byte[48];
        request[0] = 0x1B; // leap indicator 0, version 3, mode 3 (client)
        var sentAt = DateTime.UtcNow;
        await udp.SendAsync(request, new IPEndPoint(address, 123), timeout.Token);
        var reply = (await udp.ReceiveAsync(timeout.Token)).Buffer;
        var receivedAt = DateTime.UtcNow;
        if (reply.Length < 48)
            throw new InvalidDataException($"NTP reply of {reply.Length} bytes from {_serverAddress}.");

        // Transmit timestamp: seconds since 1900 and a 32-bit fraction of a second, big-endian, at byte 40.
        var seconds = BinaryPrimitives.ReadUInt32BigEndian(reply.AsSpan(40));
        var fraction = BinaryPrimitives.ReadUInt32BigEndian(reply.AsSpan(44));
        var transmitted = NtpEpoch.AddTicks(seconds * TimeSpan.TicksPerSecond + fraction * TimeSpan.TicksPerSecond / 0x1_0000_0000L);
        return new RequestTimeResult(transmitted + (receivedAt - sentAt) / 2);
    }
}
