// The phone's network to the app's servers (stubs/Server stands in for them): LORVIVIO_SERVER (a URL) names the server,
// else each phone starts a BackendServer in-process with its data in <phone>/server, so a new phone folder starts with
// a new server too (phones that should meet, e.g. to share access, point LORVIVIO_SERVER at one server). A Harmony
// prefix on HttpMessageInvoker.SendAsync (under HttpClient and SendGrid's client) sends a request for one of the hosts
// the app names to that server, its Host header keeping the host the app meant: the server routes by it. Text messages
// the in-process server sends show as notices.
using HarmonyLib;
using Server;

namespace Host;

static class Network
{
    static readonly HashSet<string> Hosts = ["api-za.example", "api-au.example", "za.api.example", "au.api.example",
        "sharing-za.example:4446", "sharing-au.example:4446", "api.sendgrid.com", "127.0.0.1"];
    static bool s_patched;
    static Uri s_backend;
    static BackendServer s_server;
    static HostDispatcher s_dispatcher;

    public static void Install(string phoneDir, ScreenPrinter screen, HostDispatcher dispatcher)
    {
        if (!s_patched)
            new Harmony("stubs.Host.Network").Patch(AccessTools.Method(typeof(HttpMessageInvoker), nameof(HttpMessageInvoker.SendAsync),
                [typeof(HttpRequestMessage), typeof(CancellationToken)]), new HarmonyMethod(typeof(Network), nameof(Route)),
                new HarmonyMethod(typeof(Network), nameof(Routed)));
        s_patched = true;
        s_dispatcher = dispatcher;
        s_server?.DisposeAsync().AsTask().Wait();
        s_server = null;
        if (Environment.GetEnvironmentVariable("LORVIVIO_SERVER") is { Length: > 0 } url)
        {
            s_backend = new Uri(url);
            return;
        }
        s_server = BackendServer.StartAsync(Path.Combine(phoneDir, "server")).GetAwaiter().GetResult();
        s_server.SmsSent += (number, text) => screen.Notice($"SMS to {number}: {text}");
        s_backend = s_server.Address;
    }

    static void Route(HttpRequestMessage request)
    {
        var uri = request?.RequestUri;
        if (s_backend == null || uri is not { IsAbsoluteUri: true } || !Hosts.Contains(uri.Authority))
            return;
        request.Headers.Host = uri.Authority;
        request.RequestUri = new Uri(s_backend, uri.PathAndQuery);
    }

    // The screen waits for a request to the server as for work on the UI thread.
    static void Routed(HttpRequestMessage request, ref Task<HttpResponseMessage> __result)
    {
        if (s_dispatcher != null && request?.Headers.Host is { } host && Hosts.Contains(host))
            __result = s_dispatcher.Track(__result);
    }
}
