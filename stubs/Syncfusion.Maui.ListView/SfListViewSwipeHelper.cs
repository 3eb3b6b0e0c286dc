// Stands in for Syncfusion.Maui.ListView's swipe helper. This list keeps no swipe positions, so there is nothing to clear.
namespace Syncfusion.Maui.ListView.Helpers;

public static class SfListViewSwipeHelper
{
    public static void ClearAllItems() { }
}
