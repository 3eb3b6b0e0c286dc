namespace LorviVio.Utilities;

/// <summary>
/// Looks up an application resource (colours and styles of App.xaml and its merged dictionaries) from code.
/// </summary>
public static class StaticResourceHelper
{
    /// <summary>
    /// Returns default(T) when there is no application or no such key.
    /// </summary>
    public static T Get<T>(string key) =>
        Application.Current?.Resources.TryGetValue(key, out var value) == true && value is T resource ? resource : default;
}
