using System.Diagnostics;
using System.Reflection;

namespace LorviVio.JobTests;

/// <summary>A phone with the app installed: each Run starts the program (stubs/Host) on it and types the inputs at its screen.</summary>
public sealed class Phone : IDisposable
{
    static readonly string HostDll = Path.Combine(
        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!.Replace(Path.Combine("tests", "LorviVio.JobTests"), Path.Combine("stubs", "Host")),
        "Host.dll");

    public string Dir { get; } = Directory.CreateTempSubdirectory("lorvivio-phone-").FullName;

    /// <summary>Starts the app, types each input line and returns what the screen showed after the last one.</summary>
    public string Run(params string[] inputs) => Last(RunAll(inputs));

    /// <summary>Starts the app, types each input line and returns the whole screen transcript.</summary>
    public string RunAll(params string[] inputs)
    {
        var start = new ProcessStartInfo("dotnet", [HostDll, "--phone", Dir])
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using var process = Process.Start(start)!;
        var error = process.StandardError.ReadToEndAsync();
        foreach (var line in inputs.Append("quit"))
            process.StandardInput.WriteLine(line);
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        if (!process.WaitForExit(120_000))
            process.Kill(true);
        return output;
    }

    /// <summary>The screen printed after the last input (the one before `quit`).</summary>
    public static string Last(string transcript)
    {
        var screens = ("\n" + transcript).Split("\n> ");
        return screens[^(screens.Length > 2 ? 2 : 1)];
    }

    public void Dispose() => Directory.Delete(Dir, true);
}
