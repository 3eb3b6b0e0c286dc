using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

namespace LorviVio.JobTests;

/// <summary>A phone with the app installed: each Run starts the program (stubs/Host) on it and types the inputs at its screen.</summary>
public sealed class Phone : IDisposable
{
    static readonly string HostDll = Path.Combine(
        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!.Replace(Path.Combine("tests", "LorviVio.JobTests"), Path.Combine("stubs", "Host")),
        "Host.dll");

    public string Dir { get; } = Directory.CreateTempSubdirectory("lorvivio-phone-").FullName;

    static readonly Lazy<string> RegisteredTemplate = new(() =>
    {
        var phone = new Phone();
        using var app = phone.Start();
        foreach (var input in Registration.Take(8))
            app.Send(input);
        // The SMS notice can come after the screen that asked for it when the machine is busy.
        var text = app.Send(Registration[8]);
        for (var i = 0; i < 30 && !text.Contains("Otp message "); i++)
            text += app.Send("wait 1");
        var code = System.Text.RegularExpressions.Regex.Match(text, @"Otp message (\d+)").Groups[1].Value;
        foreach (var input in Registration.Skip(9))
            app.Send(input.Replace("CODE", code));
        return phone.Dir;
    });

    /// <summary>The registration journey of Ann Smith, +27 82 123 4567 (CODE is the one-time code the SMS shows).</summary>
    public static readonly string[] Registration =
        ["tap 1", "tap 1", "tap 10", "tap 12", "type 5 Ann Smith", "type 7 ann@mail.test", "tap 13", "type 9 821234567", "tap 15", "type 9 CODE", "tap 10", "tap 3", "tap 5"];

    /// <summary>A phone on which the app has been registered (a copy of one registered through the app's screens).</summary>
    public static Phone Registered() => CopyOf(RegisteredTemplate.Value);

    /// <summary>A phone holding a copy of the phone folder <paramref name="dir"/>.</summary>
    public static Phone CopyOf(string dir)
    {
        var phone = new Phone();
        foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(phone.Dir, Path.GetRelativePath(dir, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        return phone;
    }

    /// <summary>Starts the app, types each input line and returns what the screen showed after the last one.</summary>
    public string Run(params string[] inputs) => Last(RunAll(inputs));

    /// <summary>Starts the app, types each input line and returns the whole screen transcript.</summary>
    public string RunAll(params string[] inputs)
    {
        using var process = Process.Start(StartInfo())!;
        var error = process.StandardError.ReadToEndAsync();
        foreach (var line in inputs.Append("quit"))
            process.StandardInput.WriteLine(line);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(120_000))
            process.Kill(true);
        return output;
    }

    /// <summary>The screen printed after the last input (`quit` prints none).</summary>
    public static string Last(string transcript) => ("\n" + transcript).Split("\n> ")[^1];

    /// <summary>Starts the app for inputs that depend on what the screen shows (a one-time code, say).</summary>
    public Session Start() => new(Process.Start(StartInfo())!);

    ProcessStartInfo StartInfo() => new("dotnet", [HostDll, "--phone", Dir])
    {
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true,
        // A busy test machine gets more time for the app's background work to land on the screen.
        Environment = { ["LORVIVIO_QUIET_MS"] = "700" },
    };

    public void Dispose() => Directory.Delete(Dir, true);

    static string Shows(string text) => @"\[(\d+)\] [A-Za-z]+: " + Regex.Escape(text) + @"\n";

    /// <summary>The number of the element that shows <paramref name="text"/> (the last one when it shows twice, unless <paramref name="last"/> is false).</summary>
    public static string Number(string screen, string text, bool last = true)
    {
        var matches = Regex.Matches(screen, Shows(text));
        Assert.True(matches.Count > 0, $"`{text}` is not on the screen:\n{screen}");
        return matches[last ? ^1 : 0].Groups[1].Value;
    }

    public sealed class Session : IDisposable
    {
        readonly Process _process;
        readonly System.Text.StringBuilder _output = new();

        internal Session(Process process)
        {
            _process = process;
            _process.OutputDataReceived += (_, e) => { lock (_output) _output.Append(e.Data).Append('\n'); };
            _process.ErrorDataReceived += (_, _) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
        }

        /// <summary>Types one input and returns the screen after it (an echo of a following `wait 0` marks its end).</summary>
        public string Send(string line)
        {
            int from;
            lock (_output) from = _output.Length;
            _process.StandardInput.WriteLine(line);
            _process.StandardInput.WriteLine("wait 0");
            var deadline = DateTime.UtcNow.AddMinutes(2);
            while (DateTime.UtcNow < deadline)
            {
                lock (_output)
                {
                    var text = _output.ToString(from, _output.Length - from);
                    var start = text.IndexOf($"> {line}\n", StringComparison.Ordinal);
                    var end = start < 0 ? -1 : text.IndexOf("> wait 0\n", start, StringComparison.Ordinal);
                    if (end >= 0)
                        return text[start..end];
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException($"no screen after `{line}`");
        }

        /// <summary>
        /// Types one input, then `wait 0.5` up to <paramref name="tries"/> times, until a screen printed since then tells
        /// <paramref name="notice"/>, and returns that screen (also when it only marked an input's end: a notice is
        /// printed once).
        /// </summary>
        public string SendUntil(string line, string notice, int tries)
        {
            int from;
            lock (_output) from = _output.Length;
            var screen = Send(line);
            for (var i = 0; i <= tries; i++, Send("wait 0.5"))
                lock (_output)
                    if (_output.ToString(from, _output.Length - from).Split("\n> ").FirstOrDefault(s => s.Contains(notice)) is { } found)
                        return found;
            return screen;
        }

        /// <summary>The screen once an element shows <paramref name="text"/> (waiting up to 15 seconds for it).</summary>
        public string WaitFor(string screen, string text)
        {
            for (var i = 0; i < 15 && !Regex.IsMatch(screen, Shows(text)); i++)
                screen = Send("wait 1");
            return screen;
        }

        /// <summary>Taps the element that shows <paramref name="text"/> once it shows (see <see cref="Number"/>).</summary>
        public string TapOn(string screen, string text, bool last = true) => Send("tap " + Number(WaitFor(screen, text), text, last));

        public void Dispose()
        {
            _process.StandardInput.WriteLine("quit");
            if (!_process.WaitForExit(30_000))
                _process.Kill(true);
            _process.Dispose();
        }
    }
}
