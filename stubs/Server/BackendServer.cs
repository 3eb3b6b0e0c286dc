// Stands in for the servers LorviVio calls, which cannot be had here: the regional API (api-za.example,
// api-au.example: OTP, users, backups, app versions, the GSM server's /api/Gsm/*), the registration API
// (za.api.example, au.api.example: /api/MCROTPNumb), the access-sharing API (sharing-za.example:4446,
// sharing-au.example:4446), SendGrid's mail API (api.sendgrid.com/v3/mail/send) and Application Insights' ingestion
// (the app's setting names 127.0.0.1: /v2.1/track). One Kestrel server on
// 127.0.0.1 with a free port (or the one given); each API answers only for its own hosts, told by the request's Host header (a client
// sends to Address with Host set to the host it meant). The regions share one state.
// Data folder: state.json (the State records; edit it while the server is stopped, e.g. to add simulated GSM devices
// or to publish app versions), outbox/ (one JSON file per mail accepted) and telemetry/ (one file per batch of
// telemetry items accepted, an item a line). A one-time code is "sent" through SmsSent.
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server;

public sealed class BackendServer : IAsyncDisposable
{
    readonly WebApplication _app;

    BackendServer(WebApplication app) => _app = app;

    /// <summary>The server's base address (http://127.0.0.1:port/).</summary>
    public Uri Address { get; private set; }

    /// <summary>A text message the server sent: the number and the text.</summary>
    public event Action<string, string> SmsSent;

    public static async Task<BackendServer> StartAsync(string dataDir, int port = 0)
    {
        dataDir = Directory.CreateDirectory(dataDir).FullName;
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = dataDir });
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        var server = new BackendServer(app);
        var store = new Store(Path.Combine(dataDir, "state.json"));

        new RegionalApi(store, (number, text) => server.SmsSent?.Invoke(number, text))
            .Map(app.MapGroup("/api").RequireHost("api-za.example", "api-au.example"),
                app.MapGroup("/api").RequireHost("za.api.example", "au.api.example"));
        new GsmApi(store).Map(app.MapGroup("/api/Gsm").RequireHost("api-za.example", "api-au.example"));
        new SharingApi(store).Map(app.MapGroup("/api").RequireHost("sharing-za.example:4446", "sharing-au.example:4446"));
        MapMail(app.MapGroup("/v3").RequireHost("api.sendgrid.com"), Directory.CreateDirectory(Path.Combine(dataDir, "outbox")).FullName);
        MapTelemetry(app.MapGroup("/v2.1").RequireHost("127.0.0.1"), Directory.CreateDirectory(Path.Combine(dataDir, "telemetry")).FullName);

        await app.StartAsync().ConfigureAwait(false);
        server.Address = new Uri(app.Urls.First() + "/");
        return server;
    }

    /// <summary>SendGrid's v3 mail send: a bearer key and a JSON message are accepted (202) and kept in the outbox.</summary>
    static void MapMail(RouteGroupBuilder v3, string outbox) => v3.MapPost("/mail/send", async (HttpRequest request) =>
    {
        if (!request.Headers.Authorization.ToString().StartsWith("Bearer ", StringComparison.Ordinal))
            return Results.Json(new { errors = new[] { new { message = "authorization required" } } }, statusCode: 401);
        var text = await new StreamReader(request.Body).ReadToEndAsync();
        try
        {
            using var _ = JsonDocument.Parse(text);
        }
        catch (JsonException)
        {
            return Results.Json(new { errors = new[] { new { message = "Bad Request" } } }, statusCode: 400);
        }
        await File.WriteAllTextAsync(Path.Combine(outbox, $"{DateTime.UtcNow:yyyyMMdd'T'HHmmssfff}-{Guid.NewGuid():N}.json"), text);
        return Results.StatusCode(202);
    });

    /// <summary>Ends when the process is asked to stop (Ctrl+C or SIGTERM).</summary>
    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    /// <summary>Application Insights' track: a batch of JSON items, one a line, is accepted item by item and kept.</summary>
    static void MapTelemetry(RouteGroupBuilder v21, string folder) => v21.MapPost("/track", async (HttpRequest request) =>
    {
        var items = (await new StreamReader(request.Body).ReadToEndAsync()).Split('\n', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            foreach (var item in items)
                using (JsonDocument.Parse(item)) { }
        }
        catch (JsonException)
        {
            return Results.BadRequest();
        }
        await File.WriteAllLinesAsync(Path.Combine(folder, $"{DateTime.UtcNow:yyyyMMdd'T'HHmmssfff}-{Guid.NewGuid():N}.json"), items);
        return Results.Json(new { itemsReceived = items.Length, itemsAccepted = items.Length, errors = Array.Empty<object>() });
    });

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync().ConfigureAwait(false);
        await _app.DisposeAsync().ConfigureAwait(false);
    }
}

/// <summary>The state, loaded from its file at start and written back after every change.</summary>
sealed class Store(string path)
{
    readonly State _state = File.Exists(path) ? JsonSerializer.Deserialize<State>(File.ReadAllText(path), Api.Wire) : new State();

    public T Read<T>(Func<State, T> read)
    {
        lock (_state)
            return read(_state);
    }

    public T Change<T>(Func<State, T> change)
    {
        lock (_state)
        {
            var result = change(_state);
            File.WriteAllText(path + ".new", JsonSerializer.Serialize(_state, Api.StateFile));
            File.Move(path + ".new", path, true);
            return result;
        }
    }
}

static class Api
{
    /// <summary>The apps' JSON: property names as declared (the app reads some replies case-sensitively), enums as numbers.</summary>
    public static readonly JsonSerializerOptions Wire = new() { PropertyNameCaseInsensitive = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public static readonly JsonSerializerOptions StateFile = new(Wire) { WriteIndented = true };

    /// <summary>A POST taking a JSON body of <typeparamref name="T"/>; a body that is not one is a 400.</summary>
    public static void Post<T>(this IEndpointRouteBuilder routes, string pattern, Func<T, IResult> handler) =>
        routes.MapPost(pattern, async (HttpRequest request) =>
        {
            T body;
            try
            {
                body = await JsonSerializer.DeserializeAsync<T>(request.Body, Wire);
            }
            catch (JsonException)
            {
                return Results.BadRequest();
            }
            return body == null ? Results.BadRequest() : handler(body);
        });

    /// <summary>The value as it is now (for records the server may change before the answer is written).</summary>
    public static IResult Snapshot(object value) => Results.Json(JsonSerializer.SerializeToElement(value, Wire), Wire);

    public static IResult Json(object value) => value == null ? Results.Text("null", "application/json") : Results.Json(value, Wire);
}
