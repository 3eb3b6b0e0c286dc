using System.Diagnostics;

namespace LorviVio.Infrastructure;

/// <summary>
/// Trace lines for the debugger's output window.
/// </summary>
public static class ConsoleLogger
{
    public static void Log(string message) => Debug.WriteLine(message);
}
