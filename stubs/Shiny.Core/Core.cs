// Stands in for Shiny.Core: the access states, the platform folders and the environment the hosting registers.
namespace Shiny;

public enum AccessState
{
    Unknown,
    Denied,
    Available
}

public interface IPlatform
{
    DirectoryInfo AppData { get; }
}

public interface IEnvironment
{
    string AppIdentifier { get; }
}

public static class StringExtensions
{
    public static bool IsEmpty(this string value) => string.IsNullOrWhiteSpace(value);
}
