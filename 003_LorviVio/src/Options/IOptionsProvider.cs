/*
 * Returns an option value of whichever type T the caller requests.
 */
namespace LorviVio.Options;

public interface IOptionsProvider
{
    T GetOption<T>();
}
