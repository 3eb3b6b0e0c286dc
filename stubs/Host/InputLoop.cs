// The person's side: each input line is a touch or a device event, and after it the screen is printed once the
// app has gone quiet. Inputs: `tap N`, `type N TEXT`, `hold N` and `doubletap N` (a list item), `drag N M` (holds the
// list item showing N and drops it on the place of the one showing M), `pull N` (the pull-to-refresh holding N), `back`,
// `wait SECONDS`, `gps LAT LON`,
// `notification N [ACTION [TEXT]]` (taps a notification in the shade, or one of its actions with a reply text),
// `push JSON` (a push arrives: {"title": ..., "alert": ..., and its custom data such as "NOTIFICATION_TYPE"}),
// `volume N` (the notification volume, 0 mutes), `dnd FILTER` (do not disturb: All, Priority, None or Alarms),
// `widget [N]`, `car [N|doubletap N|back]` (see HomeScreenAndCar.cs), `quit`; other device events are added to Commands. End of input ends the run.
using System.Globalization;
using Shiny.Locations;
using Shiny.Notifications;

namespace Host;

public sealed class InputLoop
{
    static readonly CultureInfo CI = CultureInfo.InvariantCulture;
    readonly PhoneHost _host;

    public InputLoop(PhoneHost host)
    {
        _host = host;
        Commands["gps"] = args => SimulatedGps.SetPosition(double.Parse(args[0], CI), double.Parse(args[1], CI)).GetAwaiter().GetResult();
        Commands["notification"] = args =>
        {
            var rest = args.Length > 1 ? args[1].Split(' ', 2) : [];
            SimulatedNotifications.Tap(SimulatedNotifications.Shown[int.Parse(args[0]) - 1], rest.ElementAtOrDefault(0), rest.ElementAtOrDefault(1))
                .GetAwaiter().GetResult();
        };
        Commands["push"] = args =>
        {
            var data = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object>>(string.Join(' ', args));
            string Take(string key) => data.Remove(key, out var value) ? value.ToString() : null;
            var title = Take("title");
            var alert = Take("alert");
            if (OneSignalSDK.DotNet.OneSignal.Deliver(title, alert, data))
                _host.Screen.Notice($"push notification: {title}: {alert}");
        };
        // The phone's sound settings.
        Commands["volume"] = args =>
        {
            var audio = (Android.Media.AudioManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.AudioService);
            lock (audio.Volumes) audio.Volumes[Android.Media.Stream.Notification] = int.Parse(args[0], CI);
        };
        Commands["dnd"] = args => ((Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService))
            .CurrentInterruptionFilter = Enum.Parse<Android.App.InterruptionFilter>(args[0], true);
        _ = new HomeScreenAndCar(host, Commands);
    }

    /// <summary>Device events by their first word; each gets the line's words after it (the second one holds the rest).</summary>
    public Dictionary<string, Action<string[]>> Commands { get; } = [];

    /// <summary>How long the app must stay quiet before the screen is printed, and the longest wait for that.</summary>
    public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(
        int.TryParse(Environment.GetEnvironmentVariable("LORVIVIO_QUIET_MS"), out var quiet) ? quiet : 200);
    public TimeSpan MaxWait { get; set; } = TimeSpan.FromSeconds(5);

    public void Run(TextReader input, TextWriter output)
    {
        _host.Dispatcher.WaitIdle(Quiet, MaxWait);
        output.Write(Screen());
        while (!_host.Closed && input.ReadLine() is { } line && Execute(line))
            output.Write($"> {line}\n{Screen()}");
        if (_host.Closed)
            output.Write("(the app's process ended)\n");
    }

    public string Screen() => _host.Dispatcher.Invoke(_host.Screen.Print);

    /// <summary>Carries out one input line and waits for the app to go quiet; false for `quit`.</summary>
    public bool Execute(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "tap":
                    if (!_host.Dispatcher.Invoke(() => _host.Screen.Tap(int.Parse(words[1]))))
                        _host.Screen.Notice($"nothing to tap at {words[1]}");
                    break;
                case "type":
                    if (!_host.Dispatcher.Invoke(() => _host.Screen.Type(int.Parse(words[1]), words.ElementAtOrDefault(2) ?? "")))
                        _host.Screen.Notice($"nothing to type into at {words[1]}");
                    break;
                case "hold" or "doubletap" or "pull":
                    var number = int.Parse(words[1]);
                    if (!_host.Dispatcher.Invoke(() => words[0] == "hold" ? _host.Screen.Hold(number) : words[0] == "pull" ? _host.Screen.Pull(number) : _host.Screen.DoubleTap(number)))
                        _host.Screen.Notice($"nothing to {words[0]} at {words[1]}");
                    break;
                case "drag":
                    if (!_host.Dispatcher.Invoke(() => _host.Screen.Drag(int.Parse(words[1]), int.Parse(words[2]))))
                        _host.Screen.Notice($"nothing to drag at {words[1]}");
                    break;
                case "back":
                    _host.Dispatcher.Invoke(_host.Back);
                    break;
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CI)));
                    break;
                default:
                    if (Commands.TryGetValue(words[0], out var command))
                        command(words[1..]);
                    else
                        _host.Screen.Notice($"unknown input: {line}");
                    break;
            }
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException or ArgumentOutOfRangeException)
        {
            _host.Screen.Notice($"cannot read input: {line}");
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            _host.Screen.Notice($"app error: {e.GetType().Name}: {e.Message}");
        }
        _host.Dispatcher.WaitIdle(Quiet, MaxWait);
        return true;
    }
}
