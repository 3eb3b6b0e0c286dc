// The server's own start, for phones that meet at one server (LORVIVIO_SERVER):
// dotnet run --project stubs/Server -- DATA_DIR [PORT] serves DATA_DIR on 127.0.0.1 (PORT, else a free port),
// prints its address and each text message it sends, and runs until Ctrl+C (or SIGTERM).
if (args.Length is < 1 or > 2)
{
    Console.Error.WriteLine("usage: Server DATA_DIR [PORT]");
    return 2;
}
await using var server = await Server.BackendServer.StartAsync(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
server.SmsSent += (number, text) => Console.WriteLine($"SMS to {number}: {text}");
Console.WriteLine($"LORVIVIO_SERVER={server.Address}");
await server.WaitForShutdownAsync();
return 0;
