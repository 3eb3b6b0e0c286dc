using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LorviVio.Utilities.Extensions;

/// <summary>
/// The ObservableCollection constructor copies every item once. A null source throws
/// ArgumentNullException.
/// </summary>
public static class ObservableCollectionExtensions
{
    /// <summary>
    /// Converts given enumerable collection to  <see cref="ObservableCollection{T}"/>.
    /// </summary>
    /// <param name="collection">Collection of items that are added to <see cref="ObservableCollection{T}"/> instance.</param>
    /// <typeparam name="T">Type of the items that are stored in the collection.</typeparam>
    public static ObservableCollection<T> ToObservableCollectionFast<T>(this IEnumerable<T> collection) =>
        new(collection);
}
