// Stands in for Prism.Navigation's MAUI-free part: navigation parameters, the navigation service interface with its
// string extensions, the result, and the interfaces a view model implements to hear about navigation.
using System.Collections;

namespace Prism.Navigation;

public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
{
    object? this[string key] { get; }

    void Add(string key, object value);

    bool ContainsKey(string key);

    T GetValue<T>(string key);
}

public class NavigationParameters : INavigationParameters
{
    private readonly List<KeyValuePair<string, object>> _entries = new();

    public object? this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

    public void Add(string key, object value) => _entries.Add(new(key, value));

    public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

    // The stored value as T: as it is when it already is a T, else converted (enums from their names).
    public T GetValue<T>(string key)
    {
        var value = this[key];
        if (value is null)
            return default!;
        if (value is T typed)
            return typed;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        return (T)(type.IsEnum ? Enum.Parse(type, value.ToString()!) : Convert.ChangeType(value, type));
    }

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class NavigationResult(Exception? exception = null)
{
    public bool Success => Exception is null;

    public Exception? Exception { get; } = exception;
}

public interface INavigationService
{
    // name: a page name, or a path of page names ("A/B"); a leading '/' replaces the window's page.
    Task<NavigationResult> NavigateAsync(string name, INavigationParameters? parameters);

    Task<NavigationResult> GoBackAsync(INavigationParameters? parameters = null);

    Task<NavigationResult> GoBackToRootAsync(INavigationParameters? parameters = null);
}

public static class INavigationServiceExtensions
{
    public static Task<NavigationResult> NavigateAsync(this INavigationService navigationService, string name,
        INavigationParameters? parameters = null) => navigationService.NavigateAsync(name, parameters);
}

// Called once on a page's view model when navigation creates the page, before it is shown.
public interface IInitialize
{
    void Initialize(INavigationParameters parameters);
}

public interface INavigatedAware
{
    void OnNavigatedFrom(INavigationParameters parameters);

    void OnNavigatedTo(INavigationParameters parameters);
}

public interface INavigationAware : INavigatedAware
{
}
