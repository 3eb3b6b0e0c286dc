// Stands in for Syncfusion.Maui.DataSource.Extensions: moving an item within a list, and a typed list made
// from a non-generic sequence.
using System.Collections;

namespace Syncfusion.Maui.DataSource.Extensions;

public static class DataSourceExtensions
{
    /// <summary>Moves the item at oldIndex so that it ends up at newIndex.</summary>
    public static void MoveTo(this IList list, int oldIndex, int newIndex)
    {
        var item = list[oldIndex];
        list.RemoveAt(oldIndex);
        list.Insert(newIndex, item);
    }

    public static List<T> ToList<T>(this IEnumerable source) => source.Cast<T>().ToList();
}
